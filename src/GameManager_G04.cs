/*
 * Runs a 60-second round in which objects scroll past a player, who earns points by jumping over,
 * riding or collecting them. GameStart chains StartAnimation and FinishAnimation by Invoke before
 * Init sets lives, score and timer and starts the once-per-second loop coroutine. Each loop tick
 * counts down the timer, spawns objects through BillStart and, in challenge mode, TamagoStart, and
 * calls CheckOver to award jump points. HitObj, FrameOut, GetTamago, RideGohan and JumpOK change
 * Hp and Score. Running out of time or lives stores Score in MainController.resultScore and calls
 * GameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager_G04 : GameManager
{
    public GameObject player;
    public GameObject CanvasUI;
    public GameObject CanvasRule;
    public GameObject BackButton;

    public GameObject StartText;
    public GameObject ScoreText;
    public GameObject TimerText;

    public GameObject bill01Prefab;
    public GameObject bill02Prefab;
    public GameObject bill03Prefab;
    public GameObject bill04Prefab;

    public GameObject gohan01Prefab;
    public GameObject gohan02Prefab;
    public GameObject gohan03Prefab;
    public GameObject Goal;


    private int Score;

    /// <summary>
    /// Lives: 3 normally and 1 in challenge mode, shown by the Life01 to Life03 icons.
    /// </summary>
    public int Hp;
    private int Timer;

    /// <summary>
    /// Seconds since the last BillStart; StartCount02 counts since the last TamagoStart and
    /// advances only in challenge mode.
    /// </summary>
    private int StartCount;
    private int StartCount02;
    public GameObject Life01;
    public GameObject Life02;
    public GameObject Life03;

    /// <summary>
    /// Spawned objects; destroyed entries compare equal to null, and the spawn methods prune them
    /// before adding.
    /// </summary>
    public List<GameObject> bills;

    int BillGeneTime = 3;

    private GameObject SoundManager;

    // Start is called before the first frame update
    void Start()
    {
        CanvasUI.SetActive(false);
        player.SetActive(false);
        CanvasRule.SetActive(true);
        Life01.SetActive(false);
        Life02.SetActive(false);
        Life03.SetActive(false);


        SoundManager = GameObject.FindGameObjectWithTag("Sound");
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().PlayBGM(2);
        }

        //check mode
        if (MainController.isChallengeMode || MainController.isContinue) //if Challenge mode,Continue
        {
            GameStart();     
        }

    }

    //ジャンプボタン
    public void TaracoJump()
    {
        // Only plays the jump sound; no score or state changes here.
        SoundManager.GetComponent<SoundManager>().PlaySE(16);
    }
    //無限ループ
    IEnumerator loop()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);

            if (gameMode != GAME_MODE.GAMEOVER)
            {
                Timer--;

                if (Timer <= 0)
                {
                    Timer = 0;
                    TimerText.GetComponent<Text>().text = string.Empty + Timer;
                    gameMode = GAME_MODE.GAMEOVER;

                    MainController.resultScore = Score;
                    GameOver();
                }
                else if (Timer == 4)
                {
                    SoundManager.GetComponent<SoundManager>().PlaySE(3);
                }

                StartCount++;

                if (MainController.isChallengeMode)
                {
                    StartCount02++;
                }



                if (MainController.isChallengeMode)
                {
                    // Spawning stops when Timer drops below 3, in the last two seconds.
                    // Random.Range(2, 4) gives 2 or 3 and is redrawn each tick, so a count of 2
                    // spawns unless the draw is 3.
                    if (Timer >= 3)
                    {
                        int r = Random.Range(2, 4);
                        if (StartCount >= r)
                        {
                            StartCount = 0;
                            BillStart();
                        }


                        // Gives 1 to 3, so a tamago can spawn on consecutive ticks.
                        int r2 = Random.Range(1, 4);
                        if (StartCount02 >= r2)
                        {
                            StartCount02 = 0;
                            TamagoStart();
                        }
                    }

                }
                else
                {
                    if (Timer >= 3)
                    {
                        int r = Random.Range(2, 4);
                        if (StartCount >= r)
                        {
                            StartCount = 0;
                            BillStart();
                        }
                    }
                }



                // Runs on every tick, including the last seconds when nothing spawns.
                CheckOver();
            }
        }
    }


    void BillStart()
    {
        // Gives 0 to 6, one chance in seven for each of the four bill and three gohan prefabs.
        int r = Random.Range(0, 7);
        GameObject newBill;



        if (r == 0)
        {
            newBill = Instantiate(bill01Prefab, new Vector3(0, 0, 0), Quaternion.identity);
        }
        else if (r == 1)
        {
            newBill = Instantiate(bill02Prefab, new Vector3(0, 0, 0), Quaternion.identity);
        }
        else if (r == 2)
        {
            newBill = Instantiate(bill03Prefab, new Vector3(0, 0, 0), Quaternion.identity);
        }
        else if (r == 3)
        {
            newBill = Instantiate(bill04Prefab, new Vector3(0, 0, 0), Quaternion.identity);
        }
        else if (r == 4)
        {
            newBill = Instantiate(gohan01Prefab, new Vector3(0, 0, 0), Quaternion.identity);
        }
        else if (r == 5)
        {
            newBill = Instantiate(gohan02Prefab, new Vector3(0, 0, 0), Quaternion.identity);
        }
        else if (r == 6)
        {
            newBill = Instantiate(gohan03Prefab, new Vector3(0, 0, 0), Quaternion.identity);
        }
        else
        {
            newBill = null;
        }


        for (int i = 0; i < bills.Count; i++)
        {
            if (bills[i] == null)
            {
                bills.Remove(bills[i]);
            }
        }


        bills.Add(newBill);
    }

    void TamagoStart()
    {

        // Always uses bill01Prefab, which BillMoving places on one of its three lane heights.
        GameObject newBill = Instantiate(bill01Prefab, new Vector3(0, 0, 0), Quaternion.identity);

        for (int i = 0; i < bills.Count; i++)
        {
            if (bills[i] == null)
            {
                bills.Remove(bills[i]);
            }
        }


        bills.Add(newBill);
    }

    //監視業務

    public void CheckOver()
    {
        // Scores each non-B01 object the player has passed in x and that was not hit, ridden or
        // already counted. Setting isOK makes it score only once. The check runs once per second,
        // so the 5 points come up to a second after passing.
        for (int i = 0; i < bills.Count; i++)
        {
            if (bills[i] != null)
            {
                //飛び越え確認 x座標の数値型による
                if (bills[i].gameObject.tag != "B01")
                {
                    if (player.transform.position.x > bills[i].gameObject.transform.position.x &&
                        bills[i].gameObject.GetComponent<BillMoving>().isHit == false &&
                        bills[i].gameObject.GetComponent<BillMoving>().isOK == false && bills[i].gameObject.GetComponent<BillMoving>().isRide == false)
                    {
                        bills[i].gameObject.GetComponent<BillMoving>().isOK = true;

                        Debug.Log(bills[i].gameObject.tag + " 飛び越えた");
                        JumpOK();
                    }
                }

            }
        }

    }


    void Init()
    {
        Life01.SetActive(true);
        Life02.SetActive(true);
        Life03.SetActive(true);
        player.SetActive(true);

        // On Continue the carried-over score is kept; otherwise the round starts at zero.
        if (MainController.isContinue)
        {
            Score = MainController.resultScore;
        }
        else
        {
            Score = 0;
        }



        Timer = 60;

        if (MainController.isChallengeMode)
        {
            // Challenge mode gives one life, so two of the three icons are hidden.
            Hp = 1;
            Life03.SetActive(false);
            Life02.SetActive(false);
        }
        else
        {
            Hp = 3;
        }

        gameMode = GAME_MODE.PLAY;

        StartCoroutine(loop());

        // The list is created after the loop starts, but the loop's first one-second wait comes
        // before any use.
        bills = new List<GameObject>();

    }


    // Update is called once per frame
    void Update()
    {
        if (gameMode != GAME_MODE.PLAY)
        {
            if (gameMode == GAME_MODE.GAMEOVER)
            {


            }
            return;
        }

        // The score text changes only once Score is above zero.
        if (Score > 0)
        {
            ScoreText.GetComponent<Text>().text = string.Empty + Score;
        }


        //Timer
        if (Timer >= 0)
        {
            TimerText.GetComponent<Text>().text = string.Empty + Timer;
        }

    }

    /// <summary>
    /// Ends the round at once, whatever Hp is left.
    /// </summary>
    public void FrameOut()
    {
        Life03.SetActive(false);
        Life02.SetActive(false);
        Life01.SetActive(false);
        Hp = 0;

        gameMode = GAME_MODE.GAMEOVER;
        MainController.resultScore = Score;
        GameOver();
    }
    public void GetTamago()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(19);
        // Item values: a tamago gives 15, a ride 10 (RideGohan) and a jump-over 5 (JumpOK).
        Score += 15;
    }

    public void RideGohan()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(18);
        Score += 10;
    }

    public void JumpOK()
    {
        Score += 5;
    }
    public void HitObj()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(17);
        // Icons go from the top down: 3 to 2 hides Life03, 2 to 1 hides Life02, and reaching 0
        // hides Life01 and ends the round. In challenge mode, 1 to 0 ends it at once.
        Hp--;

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
            Hp = 0;

            gameMode = GAME_MODE.GAMEOVER;
            MainController.resultScore = Score;
            GameOver();
        }

    }


    /// <summary>
    /// Same start sequence as the stacking round: StartAnimation after 1 s, then FinishAnimation
    /// and Init 2 s later.
    /// </summary>
    public void GameStart()
    {
        CanvasUI.SetActive(true);
        BackButton.SetActive(false);
        ScoreText.SetActive(false);
        TimerText.SetActive(false);
        StartText.SetActive(false);
        CanvasRule.SetActive(false);


        //Gameオブジェクトの表示
        SoundManager.GetComponent<SoundManager>().StopBGM();
        SoundManager.GetComponent<SoundManager>().PlaySE(1);
        Invoke("StartAnimation", 1.0f);
    }

    void StartAnimation()
    {
        StartText.SetActive(true);
        SoundManager.GetComponent<SoundManager>().PlaySE(2);
        Invoke("FinishAnimation", 2.0f);
    }

    void FinishAnimation()
    {
        ScoreText.SetActive(true);
        TimerText.SetActive(true);
        BackButton.SetActive(true);
        StartText.SetActive(false);
        Init();
    }
}
