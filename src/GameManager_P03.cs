/*
 * Runs one round of the pan game. Start leaves only the rules screen visible and plays the stage
 * music. GameStart, which Start calls directly in challenge or continue mode, hides the rules and
 * shows the start text after one second; two seconds later FinishAnimation reveals the game UI and
 * calls Init. Init resets score, timer and lives and starts the loop coroutine, which ticks once
 * per second, counts the timer down from 60 and drops an apple or egg every four ticks. The pan
 * reports catches, misses and apple hits through CatchBall, FailBall and HitApple; the round ends
 * when the timer reaches zero or Hp runs out, storing Score in MainController.resultScore before
 * GameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//フライパンゲームのゲームの進行
public class GameManager_P03 : GameManager
{
    //自機
    public GameObject player;
    //ゲーム画面
    public GameObject CanvasUI;
    //ゲームのルール
    public GameObject CanvasRule;
    //フライパン
    public GameObject CanvasGame;
    //戻るボタン
    public GameObject BackButton;
    //スタート
    public GameObject StartText;
    //スコア
    public GameObject ScoreText;
    //タイマー
    public GameObject TimerText;
    //リンゴを生成
    public GameObject applePrefab;
    //卵を生成
    public GameObject eggPrefab;
    //スコア
    private int Score;
    //HP
    public int Hp;
    //タイマー
    private int Timer;
    //生成のインターバル
    private int StartCount;
    //ボールを生成する間隔
    private int BallGeneTime = 4;

    //ライフ表示
    public GameObject Life01;
    /// <summary>
    /// HitApple hides these from the top down as Hp falls: Life03 at Hp 2, Life02 at Hp 1, and
    /// Life01 when Hp reaches 0.
    /// </summary>
    public GameObject Life02;
    public GameObject Life03;

    //サウンドマネージャー
    private GameObject SoundManager;

    private void Start()
    {
        //画面を非表示にする
        Life01.SetActive(false);
        Life02.SetActive(false);
        Life03.SetActive(false);
        CanvasUI.SetActive(false);
        player.SetActive(false);
        CanvasRule.SetActive(true);
        CanvasGame.SetActive(false);

        //サウンドマネージャーの取得
        SoundManager = GameObject.FindGameObjectWithTag("Sound");

        //BGM呼び出し
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().PlayBGM(global::SoundManager.BGM.STAGE);
        }

        // In challenge or continue mode the rules screen is skipped and the start sequence begins
        // at once.
        if (MainController.isChallengeMode || MainController.isContinue)
        {
            //ゲームスタート
            GameStart();
        }
    }

    //ループ文 ゲーム進行を行う
    IEnumerator loop()
    {
        // The coroutine never exits; after game over it keeps waking each second but does nothing,
        // because every step sits inside the GAMEOVER check.
        while (true)
        {
            yield return new WaitForSeconds(1);

            //ゲームオーバーでなければ
            if (gameMode != GAME_MODE.GAMEOVER)
            {
                //タイマーを減らす
                Timer -= 1;

                //タイマーが0以下なら
                if (Timer <= 0)
                {
                    // The zero is clamped and written to the text here, because Update stops
                    // refreshing the text once gameMode leaves PLAY.
                    Timer = 0;
                    TimerText.GetComponent<Text>().text = "" + Timer;

                    //ゲームオーバー
                    gameMode = GAME_MODE.GAMEOVER;
                    MainController.resultScore = Score;
                    GameOver();
                }
                //カウントダウン音楽再生
                else if (Timer == 4)
                {
                    // Timer starts at 60, so the countdown sound plays once, after 56 ticks, with
                    // four seconds left.
                    SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.COUNTDOWN);
                }

                //生成のインターバルを１加算
                StartCount += 1;
                // With BallGeneTime 4, StartCount goes 1, 2, 3, 4, then a ball is thrown and the
                // count returns to 0, so one ball falls every fourth second.
                if (StartCount >= BallGeneTime)
                {
                    StartCount = 0;
                    BallThrow();

                }
            }
        }
    }

    //ボールを地面に落とす
    void BallThrow()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.FALL_SOUND);
        // Integer Random.Range excludes the upper bound, so rand is 0 to 9: values 0 to 2 (30%)
        // spawn an apple and values 3 to 9 (70%) spawn an egg.
        int rand = Random.Range(0, 10);

        if (rand < 3)
        {
            GameObject ball = Instantiate(applePrefab, new Vector3(0, 0, 0), Quaternion.identity);

            if (MainController.isChallengeMode)
            {
                // In challenge mode every ball gets the CATCH fall type, and in other modes
                // FALL_DOWN. The enum is sent as an int to the spawned object's setFallType.
                ball.gameObject.SendMessage("setFallType", (int)BallMoving.FALL_TYPE.CATCH);
            }
            else
            {
                ball.gameObject.SendMessage("setFallType", (int)BallMoving.FALL_TYPE.FALL_DOWN);
            }
        }
        else
        {
            GameObject ball = Instantiate(eggPrefab, new Vector3(0, 0, 0), Quaternion.identity);

            if (MainController.isChallengeMode)
            {
                ball.gameObject.SendMessage("setFallType", (int)BallMoving.FALL_TYPE.CATCH);
            }
            else
            {
                ball.gameObject.SendMessage("setFallType", (int)BallMoving.FALL_TYPE.FALL_DOWN);
            }

        }
    }

    //スカサカのキャッチボイス
    public void SukaCatch()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.PAN_CATCH_VOICE);
    }

    //ボールをキャッチしました
    public void CatchBall()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.CATCH);
        // PanManager calls this for a successful egg catch and then deletes the egg.
        Score += 1;
    }

    //ボールをキャッチ失敗しました
    public void FailBall()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.ERROR);
        Score -= 1;

        // The score is floored at zero: a miss at 0 gives -1, which is reset to 0.
        if (Score <= 0)
        {
            Score = 0;
        }

      Debug.Log("Score:" + Score);
    }

    //リンゴに当たった
    public void HitApple()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.ERROR);

        // In challenge mode an apple only plays the error sound and costs no life, so the round
        // ends through the timer.
        if (MainController.isChallengeMode != true)
        {
            Hp -= 1;
            // Hp starts at 3, so the first hit (3 to 2) hides Life03, the second (2 to 1) hides
            // Life02, and the third (1 to 0) hides Life01 and ends the game.
            if (Hp == 2)
            {
                Life03.SetActive(false);
            }
            else if (Hp == 1)
            {
                Life02.SetActive(false);
            }

            if (0 >= Hp)
            {
                Life01.SetActive(false);
                //ゲームオーバー
                gameMode = GAME_MODE.GAMEOVER;
                MainController.resultScore = Score;
                GameOver();
            }
        }
    }

    //ゲームの初期化
    void Init()
    {
        player.SetActive(true);

        if (MainController.isContinue)
        {
            // Continue mode carries over the score that the previous round's game over stored in
            // MainController.resultScore.
            Score = MainController.resultScore;
        }
        else
        {
            Score = 0;
        }

        // A round lasts 60 one-second ticks of loop.
        Timer = 60;
        Hp = 3;

        if (MainController.isChallengeMode != true)
        {
            Life01.SetActive(true);
            Life02.SetActive(true);
            Life03.SetActive(true);
        }

        //ゲームスタート
        gameMode = GAME_MODE.PLAY;
        // One ball is thrown immediately and the interval counter is zeroed, so the next throw
        // comes BallGeneTime ticks after the coroutine starts.
        BallThrow();
        StartCount = 0;
        StartCoroutine(loop());
    }

    // Update is called once per frame
    void Update()
    {
        //ゲーム進行中にスコアとタイマーを表示する
        if (gameMode == GAME_MODE.PLAY)
        {
            // Score and Timer are pushed to the text only while playing; after game over the last
            // values shown stay on screen.
            ScoreText.GetComponent<Text>().text = "" + Score;

            if (Timer >= 0)
            {
                TimerText.GetComponent<Text>().text = "" + Timer;
            }
        }
    }

    //ゲームスタート 一回だけ呼び出し
    public void GameStart()
    {
        CanvasUI.SetActive(true);
        // The back button, score and timer stay hidden during the start sequence; FinishAnimation
        // shows them again.
        BackButton.SetActive(false);
        ScoreText.SetActive(false);
        TimerText.SetActive(false);
        StartText.SetActive(false);
        CanvasRule.SetActive(false);

        //サウンドマネージャー
        SoundManager.GetComponent<SoundManager>().StopBGM();
        SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.CLICK);

        // Invoke by name delays StartAnimation by one second, and StartAnimation waits two more
        // before FinishAnimation, so play begins three seconds after GameStart.
        Invoke("StartAnimation", 1);
    }

    void StartAnimation()
    {
        StartText.SetActive(true);
        SoundManager.GetComponent<SoundManager>().PlaySE(global::SoundManager.SE.START);
        Invoke("FinishAnimation", 2);
    }

    void FinishAnimation()
    {
        player.SetActive(true);
        ScoreText.SetActive(true);
        TimerText.SetActive(true);
        BackButton.SetActive(true);
        StartText.SetActive(false);
        CanvasGame.SetActive(true);
        // Init runs last, after the UI is visible, so the first ball and the timer start only once
        // the player can see them.
        Init();
    }
}
