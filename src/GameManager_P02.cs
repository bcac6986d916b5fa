/*
 * Runs the float-crash minigame: a rule screen, a timed start sequence, a one-second loop that
 * counts down 60 seconds and spawns one float per tick, and score and game-over handlers called by
 * other objects. Control goes to GameStart, then to StartAnimation after 1 second, then to
 * FinishAnimation after 2 more; FinishAnimation calls Init, which resets score, time and HP and
 * starts the loop. gameMode gates the work, and every end path stores the score in
 * MainController.resultScore before calling GameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// フロートクラッシュ
/// </summary>
public class GameManager_P02 : GameManager
{
    [SerializeField] public GameObject player;
    [SerializeField] public GameObject CanvasUI;
    [SerializeField] public GameObject CanvasRule;
    [SerializeField] public GameObject CanvasGame;
    [SerializeField] public GameObject BackButton;
    [SerializeField] public GameObject StartText;
    [SerializeField] public GameObject ScoreText;
    [SerializeField] public GameObject TimerText;

    //  フロートの生成用
    public GameObject float01Prefab;
    public GameObject float02Prefab;
    public GameObject float03Prefab;
    public GameObject float04Prefab;
    public GameObject float05Prefab;
    public GameObject float06Prefab;
    public GameObject float07Prefab;
    public GameObject floatTaracoPrefab;
    public GameObject Goal;

    //  スコア関連
    private int Score;
    public int Hp;
    private int Timer;
    private int StartCount;
    private GameObject SoundManager;

    private int FloatGeneTime = 1;    

    // Start is called before the first frame update
    void Start()
    {
        //  ルール説明
        CanvasUI.SetActive(false);
        // Only the rule canvas is visible at first, and the player stays inactive until
        // FinishAnimation.
        CanvasRule.SetActive(true);
        CanvasGame.SetActive(false);
        player.SetActive(false);

        //  サウンド
        SoundManager = GameObject.FindGameObjectWithTag("Sound");
        if(SoundManager != null){
            SoundManager.GetComponent<SoundManager>().PlayBGM(2);
        }

        // Challenge and continue runs skip the rule screen and start right away.
        if(MainController.isChallengeMode || MainController.isContinue){
            GameStart();
        }
    }

    /// <summary>
    /// Runs for the life of this object. Once the mode is GAMEOVER, each tick only waits.
    /// </summary>
    private IEnumerator loop(){
        while(true){
            yield return new WaitForSeconds(1.0f);
            if(gameMode != GAME_MODE.GAMEOVER){
                Timer--;
                if (Timer <= 0){
                    Timer = 0;
                    // Update stops refreshing the text once the mode leaves PLAY, so the final 0
                    // is written here.
                    TimerText.GetComponent<Text>().text = "" + Timer;
                    gameMode = GAME_MODE.GAMEOVER;
                    MainController.resultScore = Score;
                    GameOver();
                }else if(Timer == 4){
                    // A sound effect plays once, when 4 seconds remain.
                    SoundManager.GetComponent<SoundManager>().PlaySE(3);
                }
                // Spawns one float per second. Because this call sits outside the timer check, it
                // also runs on the tick that ends the game.
                FloatStart();
            }
            
        }
    }

    public void OutArea(){
        gameMode = GAME_MODE.GAMEOVER;
        MainController.resultScore = Score;
        GameOver();
    }

    /// <summary>
    /// In challenge mode, half the spawns go to float01 to float06 (1 in 12 each) and the other
    /// half to the taraco float or float07 (1 in 4 each). Otherwise each of the eight prefabs has a
    /// 1 in 8 chance. Every float spawns at the origin.
    /// </summary>
    private void FloatStart(){
        if(MainController.isChallengeMode){
            int rand = Random.Range(0,2);
            if(rand == 0){//レア
                int rand2 = Random.Range(0,6);
                if(rand2 == 0){
                    Instantiate(float01Prefab,new Vector3(0,0,0),Quaternion.identity);
                }else if(rand2 == 1){
                    Instantiate(float02Prefab,new Vector3(0,0,0),Quaternion.identity);
                }else if(rand2 == 2){
                    Instantiate(float03Prefab,new Vector3(0,0,0),Quaternion.identity);
                }else if(rand2 == 3){
                    Instantiate(float04Prefab,new Vector3(0,0,0),Quaternion.identity);
                }else if(rand2 == 4){
                    Instantiate(float05Prefab,new Vector3(0,0,0),Quaternion.identity);
                }else if(rand2 == 5){
                    Instantiate(float06Prefab,new Vector3(0,0,0),Quaternion.identity);
                }
            }else{
                int rand2 = Random.Range(0,2);
                if(rand2 == 0){
                    Instantiate(floatTaracoPrefab,new Vector3(0,0,0),Quaternion.identity);
                }else{
                    Instantiate(float07Prefab,new Vector3(0,0,0),Quaternion.identity);
                }
            }
        }else{
            int rand = Random.Range(0,8);
            if(rand == 0){
                Instantiate(float01Prefab,new Vector3(0,0,0),Quaternion.identity);
            }else if(rand == 1){
                Instantiate(float02Prefab,new Vector3(0,0,0),Quaternion.identity);
            }else if(rand == 2){
                Instantiate(float03Prefab,new Vector3(0,0,0),Quaternion.identity);
            }else if(rand == 3){
                Instantiate(float04Prefab,new Vector3(0,0,0),Quaternion.identity);
            }else if(rand == 4){
                Instantiate(floatTaracoPrefab,new Vector3(0,0,0),Quaternion.identity);
            }else if(rand == 5){
                Instantiate(float05Prefab,new Vector3(0,0,0),Quaternion.identity);
            }else if(rand == 6){
                Instantiate(float06Prefab,new Vector3(0,0,0),Quaternion.identity);
            }else if(rand == 7){
                Instantiate(float07Prefab,new Vector3(0,0,0),Quaternion.identity);
            }
        }
        return;
    }

    public void BaconJump(){
        SoundManager.GetComponent<SoundManager>().PlaySE(24);
    }

    //  スコア加算
    public void GetFloat(int sc){
        SoundManager.GetComponent<SoundManager>().PlaySE(23);
        // sc is added as given, with no lower clamp here, unlike HitTaraco.
        Score = Score + sc;
        Debug.Log("Score:" + Score);
        
        return;
    }

    public void HitTaraco(){
        SoundManager.GetComponent<SoundManager>().PlaySE(25);
        // A hit costs 50 points, and the score does not go below zero: a score of 30 becomes -20
        // and is then set to 0.
        Score = Score - 50;
        if(0 >= Score){
            Score = 0;
        }
        Debug.Log("Score:" + Score);
        return;
    }
    public void HitBomb(){
        SoundManager.GetComponent<SoundManager>().PlaySE(25);
        // A bomb ends the game at once with the current score, the same way OutArea and the timer
        // do.
        gameMode = GAME_MODE.GAMEOVER;
        MainController.resultScore = Score;
        GameOver();
        return;
    }



    //  ゲームスタート
    private void Init()
    {
        //ミッションをクリアしてきた場合は前のゲームのスコアを引き継ぐ
        if(MainController.isContinue){
            Score = MainController.resultScore;
        }else{
            Score = 0;
        }
        // 60 seconds, counted down by loop.
        Timer = 60;
        Hp = 3;
        
        // 操作出来る様に
        gameMode = GAME_MODE.PLAY;

        // Each call starts another loop, so Init must run once per game; here it is called from
        // FinishAnimation.
        StartCoroutine(loop());

        return;
    }

    // Update is called once per frame
    void Update()
    {
        // Outside PLAY the texts are left as they are, since the GAMEOVER branch is empty.
        if (gameMode != GAME_MODE.PLAY){
            if (gameMode == GAME_MODE.GAMEOVER){
            
            }
            return;
        }
        
        //  スコア表示
        if(Score >= 0){
            ScoreText.GetComponent<Text>().text = "" + Score;
        }

        //  カウントダウン
        if(Timer >= 0){
            TimerText.GetComponent<Text>().text = "" + Timer;
        }
        
    }


       //  スタート
    public void GameStart()
    {
        // The UI canvas appears with score, timer, start text and back button hidden;
        // FinishAnimation shows them.
        CanvasUI.SetActive(true);
        BackButton.SetActive(false);
        ScoreText.SetActive(false);
        TimerText.SetActive(false);
        StartText.SetActive(false);

        CanvasRule.SetActive(false);

        SoundManager.GetComponent<SoundManager>().StopBGM();
        SoundManager.GetComponent<SoundManager>().PlaySE(1);
        // Invoke finds the method by name, so renaming StartAnimation or FinishAnimation breaks
        // the sequence without a compile error.
        Invoke("StartAnimation",1f);
    }

    private void StartAnimation()
    {
        StartText.SetActive(true);
        SoundManager.GetComponent<SoundManager>().PlaySE(2);
        Invoke("FinishAnimation",2f);
    }

    private void FinishAnimation()
    {
        ScoreText.SetActive(true);
        TimerText.SetActive(true);
        BackButton.SetActive(true);
        StartText.SetActive(false);
        CanvasGame.SetActive(true);
        // The player becomes active only now, when play begins.
        player.SetActive(true);
        

        Init();
    }
}
