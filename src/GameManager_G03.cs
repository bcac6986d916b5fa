/*
 * Runs a timed round in which the player launches the ball object at a target, obj01. Start shows
 * the rule canvas, and GameStart (also called from Start in challenge or continue mode) runs a
 * one-second and then two-second Invoke chain into Init, which sets 60 seconds and 3 lives and
 * starts the per-second loop coroutine. Update polls the ball's PullObjectManager flags to place a
 * new target each time the ball becomes ready, and consumes the result value that
 * PullObjectManager writes, adding a point or removing a life. The round ends when the timer or
 * the lives reach 0, storing the score in MainController.resultScore before GameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class GameManager_G03 : GameManager {

    public enum STATUS01
    {
        NOTREADY,
        READY
    }

    public enum STATUS02
    {
        SUCCESS,
        FAILED,
        FINISH
    }


    /// <summary>
    /// NOTREADY until setObject places the target, then READY until the ball stops being ready.
    /// This pairing makes setObject run once per ready period rather than every frame.
    /// </summary>
    public STATUS01 state;

    /// <summary>
    /// Written by PullObjectManager and reset to FINISH by Update after one use, so each SUCCESS or
    /// FAILED is counted once.
    /// </summary>
    public STATUS02 result = STATUS02.FINISH;

    public GameObject ball;
    public GameObject obj01;

    public GameObject Face01;
    public GameObject Face02;
    public GameObject Face03;
    public GameObject Face04;

    public GameObject CanvasUI;
    public GameObject CanvasRule;

    public GameObject BackButton;
    public GameObject StartAnime;
    public GameObject ScoreText;
    public GameObject TimerText;

    public GameObject Base;
    public Sprite Base_Nuka;
    public Sprite Base_Nattou;

    public GameObject Life01;
    public GameObject Life02;
    public GameObject Life03;

    public GameObject Hantei;
    public Sprite Maru;
    public Sprite Batsu;

    private int Score;
    public int Hp;
    private int Timer;
    private bool NattouMode;
    /// <summary>
    /// Flips on each idle tick in challenge mode, so the target jumps only on every other idle
    /// second.
    /// </summary>
    private bool ChallengeMode_Stay;

    //サウンドマネージャー
    private GameObject SoundManager = null;

    void Start () {

        ball.SetActive(false);
        CanvasUI.SetActive(false);
        CanvasRule.SetActive(true);
        obj01.SetActive(false);

        //サウンドを流す準備
        this.SoundManager = GameObject.FindGameObjectWithTag("Sound");

        //サウンドマネージャーが見つかったら
        if (this.SoundManager != null)
        {
            //再生
            this.SoundManager.GetComponent<SoundManager>().PlayBGM(2);
        }
        if(MainController.isChallengeMode || MainController.isContinue)
        {
            // Skips the rule screen: both modes go straight into the start sequence.
            GameStart();
        }
    }

    IEnumerator loop()
    {
        // Never exits; after game over it keeps waking each second but skips all work. Init starts
        // a new instance each time it runs.
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if (gameMode != GAME_MODE.GAMEOVER)
            {

                Timer -= 1;

                if (Timer <= 0)
                {
                    Timer = 0;
                    // Update stops refreshing the text once the mode leaves PLAY, so the zero is
                    // written here directly.
                    TimerText.GetComponent<Text>().text = "" + Timer;
                    //プレイ終了
                    gameMode = GAME_MODE.GAMEOVER;
                    MainController.resultScore = Score;
                    GameOver();
                }
                else if (Timer == 4)
                {
                    this.SoundManager.GetComponent<SoundManager>().PlaySE(3);
                }

                //納豆ゲットモード
                if(NattouMode && !ball.GetComponent<PullObjectManager>().isMoving)
                {
                    // Nattou mode, set by setBaseObj and cleared when the ball is released, moves
                    // the target on every tick the ball is idle.
                    setRandomMove();
                }
                else if(MainController.isChallengeMode && !ball.GetComponent<PullObjectManager>().isMoving)
                {
                    // Without nattou mode, challenge mode moves the target only on alternate idle
                    // ticks.
                    if(!ChallengeMode_Stay)
                    {
                        ChallengeMode_Stay = true;
                        setRandomMove();
                    }
                    else
                    {
                        ChallengeMode_Stay = false;
                    }
                }
            }
        }
    }

    public void ObjectPull()
    {
        this.SoundManager.GetComponent<SoundManager>().PlaySE(20);
    }

    //ゲーム初期化
    void Init()
    {

        Timer = 60;
        Hp = 3;

        // Continue mode carries the previous round's score forward; otherwise the score restarts
        // at 0.
        if(MainController.isContinue)
        {
            Score = MainController.resultScore;
        }
        else
        {
            Score = 0;
        }
        

        gameMode = GAME_MODE.PLAY;
        state = GameManager_G03.STATUS01.NOTREADY;
        StartCoroutine(loop());

        ball.SetActive(true);
    }

    void Update() {

        if(gameMode != GAME_MODE.PLAY)
        {
            if(gameMode == GAME_MODE.GAMEOVER)
            {
                
            }
            return;
        }

        //スコア表示
        if(Score > 0)
        {
            // Shown only once the score is positive, so the text keeps whatever it held until the
            // first point.
            ScoreText.GetComponent<Text>().text = "" + Score;
        }

        //タイマー表示
        if (Timer >= 0)
        {
            TimerText.GetComponent<Text>().text = "" + Timer;
        }

        //セットしていない時
        if (ball.GetComponent<PullObjectManager>().isReady && state == STATUS01.NOTREADY)
        {
            // isReady turns true when the ball is back at its launch spot. setObject then sets
            // READY, so this does not fire again until isReady drops, which happens when a drag
            // begins.
            Hantei.SetActive(false);
            setObject();
        }
        if(!ball.GetComponent<PullObjectManager>().isReady && state == STATUS01.READY)
        {
            state = STATUS01.NOTREADY;
        }

        //結果反映
        if (result == STATUS02.SUCCESS)
        {
            result = STATUS02.FINISH;
            Debug.Log("成功！");
            this.SoundManager.GetComponent<SoundManager>().PlaySE(21);
            Score = Score + 1;
        }

        //結果反映
        if (result == STATUS02.FAILED)
        {
            result = STATUS02.FINISH;
            Debug.Log("失敗。。");
            this.SoundManager.GetComponent<SoundManager>().PlaySE(22);
            // Each failure hides one life icon from the right: going from 3 to 2 hides Life03, 2
            // to 1 hides Life02, and reaching 0 hides Life01 and ends the round.
            Hp = Hp - 1;

            if (Hp == 2)
            {
                Life03.SetActive(false);
            }
            else if (Hp == 1)
            {
                Life02.SetActive(false);
            }

            if (Hp <= 0)
            {
                Life01.SetActive(false);

                //プレイ終了
                Hp = 0;
                gameMode = GAME_MODE.GAMEOVER;
                MainController.resultScore = Score;
                GameOver();
            }
        }
    }

    //結果表示（やり直し）
    public void SetResult(bool isSuccess)
    {
        // Hantei shows Maru on a hit or Batsu on a miss, placed at the target, while the ball
        // image is made transparent. Update hides Hantei again when the next target is placed.
        if(isSuccess)
        {
            Hantei.GetComponent<SpriteRenderer>().sprite = Maru;
        }
        else
        {
            Hantei.GetComponent<SpriteRenderer>().sprite = Batsu;
        }
        ball.GetComponent<PullObjectManager>().setShow(false);
        Hantei.GetComponent<Transform>().position = obj01.GetComponent<Transform>().position;
        Hantei.SetActive(true);
    }

    public void ReleaseObj()
    {
        // Called when the ball is released, so the target stops jumping once the nattou object is
        // in flight.
        if(NattouMode)
        {
            NattouMode = false;
        }
    }

    public void setBaseObj(bool isNattou)
    {
        if(isNattou)
        {
            NattouMode = true;
            Base.GetComponent<SpriteRenderer>().sprite = Base_Nattou;
        }
        else
        {
            NattouMode = false;
            Base.GetComponent<SpriteRenderer>().sprite = Base_Nuka;
        }
    }

    private void setRandomMove()
    {
        // Random.Range with int arguments excludes the upper bound, so ran is 0 to 5, one value
        // per case. setObject uses the same six positions.
        int ran = Random.Range(0, 6);
        switch (ran)
        {

            case 0:
                obj01.gameObject.transform.localPosition = new Vector3(253f, 608f, -172f);
                break;

            case 1:
                obj01.gameObject.transform.localPosition = new Vector3(-252, 608, -172);
                break;

            case 2:
                obj01.gameObject.transform.localPosition = new Vector3(402f, 149f, -172f);
                break;

            case 3:
                obj01.gameObject.transform.localPosition = new Vector3(26, 551, -172);
                break;

            case 4:
                obj01.gameObject.transform.localPosition = new Vector3(-173, 352, -172);
                break;

            case 5:
                obj01.gameObject.transform.localPosition = new Vector3(274, 487, -172);
                break;
        }
    }

    //オブジェクト出現
    void setObject()
    {
        obj01.SetActive(true);


        // Picks one of four faces (0 to 3) and shows only that one, hiding the rest.
        int faceRan = Random.Range(0, 4);
        switch (faceRan)
        {

            case 0:
                Face01.SetActive(true);
                Face02.SetActive(false);
                Face03.SetActive(false);
                Face04.SetActive(false);
                break;

            case 1:
                Face01.SetActive(false);
                Face02.SetActive(true);
                Face03.SetActive(false);
                Face04.SetActive(false);
                break;

            case 2:
                Face01.SetActive(false);
                Face02.SetActive(false);
                Face03.SetActive(true);
                Face04.SetActive(false);
                break;

            case 3:
                Face01.SetActive(false);
                Face02.SetActive(false);
                Face03.SetActive(false);
                Face04.SetActive(true);
                break;
        }

        int ran = Random.Range(0, 6);
        switch (ran)
        {

            case 0:
                obj01.gameObject.transform.localPosition = new Vector3(253f, 608f, -172f);
                break;

            case 1:
                obj01.gameObject.transform.localPosition = new Vector3(-252, 608, -172);
                break;

            case 2:
                obj01.gameObject.transform.localPosition = new Vector3(402f, 149f, -172f);
                break;

            case 3:
                obj01.gameObject.transform.localPosition = new Vector3(26, 551, -172);
                break;

            case 4:
                obj01.gameObject.transform.localPosition = new Vector3(-173, 352, -172);
                break;

            case 5:
                obj01.gameObject.transform.localPosition = new Vector3(274, 487, -172);
                break;
        }

        // Marks the target as placed so Update does not place it again this ready period.
        state = STATUS01.READY;
    }

    public void GameStart()
    {
        CanvasUI.SetActive(true);
        BackButton.SetActive(false);
        ScoreText.SetActive(false);
        TimerText.SetActive(false);
        StartAnime.SetActive(false);
        CanvasRule.SetActive(false);

        //BGMを止める
        this.SoundManager.GetComponent<SoundManager>().StopBGM();
        //サウンド
        this.SoundManager.GetComponent<SoundManager>().PlaySE(1);
        // StartAnimation runs after 1 s, shows StartAnime and schedules FinishAnimation 2 s later.
        // That restores the HUD and calls Init, so play begins about 3 s after GameStart.
        Invoke("StartAnimation", 1.0f);
    }

    private void StartAnimation()
    {
        StartAnime.SetActive(true);
        //サウンド
        this.SoundManager.GetComponent<SoundManager>().PlaySE(2);
        Invoke("FinishAnimation", 2.0f);
    }

    private void FinishAnimation()
    {
        ScoreText.SetActive(true);
        TimerText.SetActive(true);
        BackButton.SetActive(true);
        StartAnime.SetActive(false);

        //Initスタート
        Init();
    }
}
