/*
 * Runs a card-matching round. After a rule screen and a timed start sequence, it deals 10 cards
 * (20 in challenge mode) with fixed types and counts down 60 seconds while the player flips cards
 * one tap at a time. Update blocks input during each tap, and CheckResult, invoked one second
 * later, judges the open cards: it scores matching pairs and shuffles the board when a burnt card
 * (type 99) is opened. When time runs out, the distinct finished types go into
 * MainController.getcards and the score into MainController.resultScore before GameOver. A
 * continued game reads both back to hide the pairs already found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Derives from GameManager, whose gameMode field and GameOver method end the round; Update acts
/// only while gameMode is PLAY.
/// </summary>
public class GameManager_P04 : GameManager
{
    public GameObject CanvasUI;
    public GameObject CanvasRule;
    public GameObject CanvasGame;
    public GameObject BackButton;
    public GameObject StartText;
    public GameObject ScoreText;
    public GameObject TimerText;

    /// <summary>
    /// Must hold at least 20 cards, since setCardType assigns types to indexes 0 to 19 in both
    /// modes; only the first max_card cards are shown and played.
    /// </summary>
    public GameObject[] cards; //カード

    /// <summary>
    /// Heart icons; Failed hides them from Life05 downward as Hp falls.
    /// </summary>
    public GameObject Life01;
    public GameObject Life02;
    public GameObject Life03;
    public GameObject Life04;
    public GameObject Life05;

    //マルエフェクト
    public GameObject Maru01;
    /// <summary>
    /// Maru01 and Maru02 mark the two cards of a match; CheckResult places them and MaruAnimation
    /// hides them.
    /// </summary>
    public GameObject Maru02;

    //スコア
    private int Score;
    //HP
    public int Hp;
    //制限時間
    private int Timer;
    //カードの数
    private int max_card;

    //よく使う変数-------------------------------------------------------------
    private bool isLoading;

    /// <summary>
    /// Object tagged Sound, found once in Start; its SoundManager component plays every BGM and
    /// sound effect in this class.
    /// </summary>
    private GameObject SoundManager;
    //-------------------------------------------------------------------------




    //初期化------------------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
        //ライフを初期化
        Life01.SetActive(false);
        Life02.SetActive(false);
        Life03.SetActive(false);
        Life04.SetActive(false);
        Life05.SetActive(false);

        // Only the rule screen shows at first; GameStart swaps it for the UI canvas.
        CanvasUI.SetActive(false);
        CanvasRule.SetActive(true);
        CanvasGame.SetActive(false);

        //このオブジェクトがサウンドマネージャー
        SoundManager = GameObject.FindGameObjectWithTag("Sound");
        // The BGM call is skipped when no object carries the Sound tag.
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().PlayBGM(2);
        }

        // Challenge and continue runs skip the rule screen and go straight into the start
        // sequence.
        if (MainController.isChallengeMode || MainController.isContinue) {
            GameStart();
        }

    }
    //--------------------------------------------------------------------------


    //カウントダウン-----------------------------------------------------------
    IEnumerator loop()
    {
        // Ticks once a second for the life of this object; after gameMode becomes GAMEOVER it
        // keeps waiting but changes nothing.
        while (true)
        {
            yield return new WaitForSeconds(1f);

            if (gameMode != GAME_MODE.GAMEOVER)
            {
                //ゲームオーバーのときは処理やめ
                Timer -= 1;

                //0になったらゲームオーバー
                if (Timer <= 0)
                {
                    // Records the finished pairs before the round ends, so a continued game can
                    // restore them.
                    checkFinishCards();

                    // Clamps the shown time at zero.
                    Timer = 0;
                    TimerText.GetComponent<Text>().text = Timer + string.Empty;
                    gameMode = GAME_MODE.GAMEOVER;
                    MainController.resultScore = Score;
                    GameOver();

                }else if (Timer == 4)
                {
                    // Plays once per round, when four seconds remain, since Timer falls by exactly
                    // one on each tick.
                    SoundManager.GetComponent<SoundManager>().PlaySE(3);
                }
            }



        }
    }

    //残り時間が0になったら
    private void checkFinishCards()
    {
        // Distinct types of finished cards; each matched pair adds its type once, so finishing
        // both 4s and both 7s gives [4, 7], in card order.
        List<int> finishTypes = new List<int>();
        for (int i = 0; i < max_card; i++)
        {
            if (cards[i].GetComponent<CardMoving>().isFinish)
            {
                bool isListed = false;
                for (int j = 0; j < finishTypes.Count; j++)
                {
                    if (finishTypes[j] == cards[i].GetComponent<CardMoving>().cardtype)
                    {
                        isListed = true;
                    }
                }

                if (!isListed)
                {
                    finishTypes.Add(cards[i].GetComponent<CardMoving>().cardtype);
                }
            }

        }

        // Four types in normal mode and nine in challenge mode are every pair setCardType deals,
        // so a full set stores an empty list, which setgetCards reads as nothing to restore.
        if (!MainController.isChallengeMode) {
            if (finishTypes.Count == 4) { 
                MainController.getcards = new List<int>(); //合格

            } else { 
                MainController.getcards = finishTypes;
            }
        }
        else
        {
            if (finishTypes.Count == 9)
            {
                MainController.getcards = new List<int>(); //合格

            }
            else
            {
                MainController.getcards = finishTypes;
            }
        }
        

        Debug.Log("count:"+ finishTypes.Count);
    }


    //テキストをクリックしたかどうかを判定------------------------------------
    GameObject getClickObject()
    {
        GameObject result = null;
        if (Input.GetMouseButtonDown(0))
        {
            // ScreenToWorldPoint returns a Vector3; assigning it to a Vector2 drops z, so the
            // overlap test uses only x and y.
            Vector2 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D collition2d = Physics2D.OverlapPoint(tapPoint);
            // A miss returns null, as does any frame without a new left-button press.
            if (collition2d)
            {
                result = collition2d.transform.gameObject;
            }
        }
        return result;
    }
    //---------------------------------------------------------------------------

    //----------------------アニメーション--------------------------------------
    public void Success()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(34);
        // Each matched pair scores one point.
        Score += 1;
    }

    public void Failed()
    {
        //ハートを一つ減らす
        Hp -= 1;
        // Each branch hides the icon for the heart just lost: going from 5 to 4 hides Life05. Init
        // sets Hp to 1, so the first call goes straight to the last branch and ends the round.
        if (Hp == 4)
        {
            Life05.SetActive(false);
        }
        else if (Hp == 3)
        {
            Life04.SetActive(false);
        }
        else if (Hp == 2)
        {
            Life03.SetActive(false);
        }
        else if(Hp == 1)
        {
            Life02.SetActive(false);
        }else if (Hp <= 0)
        {
            Life01.SetActive(false);

            // Ends the round like the timeout path, but leaves MainController.getcards as it is.
            gameMode = GAME_MODE.GAMEOVER;
            MainController.resultScore = Score;
            GameOver();
        }
    }

    void Init()
    {
        // Turns every heart on, but both mode branches below turn them all off again, so no heart
        // shows while Hp is 1.
        Life01.SetActive(true);
        Life02.SetActive(true);
        Life03.SetActive(true);
        Life04.SetActive(true);
        Life05.SetActive(true);

        // Seconds left; loop counts it down.
        Timer = 60;

        // Hides all cards first so the unused ones, indexes 10 to 19 in normal mode, stay hidden.
        for (int i = 0; i < cards.Length; i++) {
            cards[i].SetActive(false);
        }

        if (!MainController.isChallengeMode)
        {
            max_card = 10; //トランプ10枚
            Hp = 1; //ハートの数
            Life01.SetActive(false);
            Life02.SetActive(false);
            Life03.SetActive(false);
            Life04.SetActive(false);
            Life05.SetActive(false);
        }
        else
        {
            max_card = 20; //トランプ20枚
            Hp = 1; //ハートの数
            Life01.SetActive(false);
            Life02.SetActive(false);
            Life03.SetActive(false);
            Life04.SetActive(false);
            Life05.SetActive(false);
        }

        // Set before any card shows, so Update starts taking taps from the next frame.
        gameMode = GAME_MODE.PLAY;

        // Types must be set before the continue branch, because setgetCards matches cards by type.
        setCardType();
        for (int i = 0; i < max_card; i++)
        {
            cards[i].SetActive(true);
        }

        if (MainController.isContinue)
        {
            // A continued game keeps the score recorded at the last game over.
            Score = MainController.resultScore;
            setgetCards();

        }
        else
        {
            Score = 0;
        }

        // Starts the one-second countdown.
        StartCoroutine(loop());
    }


    private void setgetCards()
    {
        // The finished types that checkFinishCards saved; an empty list hides no card.
        List<int> gets = MainController.getcards;

        Debug.Log("count:" + gets.Count);
        for (int i = 0; i < max_card; i++)
        {
            for (int j = 0; j < gets.Count; j++)
            {
                // Both cards of a pair share a type, so one saved type hides two cards; type 3
                // hides cards 1 and 7.
                if (gets[j] == cards[i].GetComponent<CardMoving>().cardtype)
                {
                    cards[i].GetComponent<CardMoving>().isFinish = true;
                    cards[i].GetComponent<CardMoving>().isOpen = false;
                    cards[i].SetActive(false);
                }
            }
        }
    }

    //カードタイプをセット---------------------------------------------------------
    void setCardType()
    {
        //トランプのカード10枚
        cards[0].GetComponent<CardMoving>().cardtype = 4;
        // Each type from 1 to 9 appears on exactly two cards, and 99 marks the two burnt cards.
        // The first ten cards hold types 3, 4, 7 and 8 plus both burnt cards, so normal mode has
        // four pairs.
        cards[1].GetComponent<CardMoving>().cardtype = 3;
        cards[2].GetComponent<CardMoving>().cardtype = 7;
        cards[3].GetComponent<CardMoving>().cardtype = 99; //焦げ
        cards[4].GetComponent<CardMoving>().cardtype = 8;
        cards[5].GetComponent<CardMoving>().cardtype = 4;
        cards[6].GetComponent<CardMoving>().cardtype = 99; //焦げ
        cards[7].GetComponent<CardMoving>().cardtype = 3;
        cards[8].GetComponent<CardMoving>().cardtype = 8;
        cards[9].GetComponent<CardMoving>().cardtype = 7;

        //神経衰弱の場合、さらに10枚

        cards[10].GetComponent<CardMoving>().cardtype = 9;
        cards[11].GetComponent<CardMoving>().cardtype = 1;
        cards[12].GetComponent<CardMoving>().cardtype = 2;
        cards[13].GetComponent<CardMoving>().cardtype = 9;
        cards[14].GetComponent<CardMoving>().cardtype = 6;
        cards[15].GetComponent<CardMoving>().cardtype = 2;
        cards[16].GetComponent<CardMoving>().cardtype = 1;
        cards[17].GetComponent<CardMoving>().cardtype = 5;
        cards[18].GetComponent<CardMoving>().cardtype = 6;
        cards[19].GetComponent<CardMoving>().cardtype = 5;

    }
    //-------------------------------------------------------------------------------

    // Update is called once per frame
    void Update()
    {
        // Nothing runs until FinishAnimation has called Init, and nothing runs after game over.
        if (gameMode != GAME_MODE.PLAY)
        {
            return;
        }


        ScoreText.GetComponent<Text>().text = Score + string.Empty;
        if (Timer >= 0)
        {
            TimerText.GetComponent<Text>().text = Timer + string.Empty;
        }
        //-------------------------------------------------

        //ロード中は何もしない-------
        if (isLoading) { return; }
        //--------------------------


        //----------カードをクリックしたかどうかを判定--------------
        GameObject tapObject = getClickObject();
        if (tapObject != null)
        {
            if (tapObject.tag == "Card")
            {
                // A third card cannot open while two are up, and an open card cannot be tapped
                // again.
                if(CheckDobleOpen() == false && tapObject.GetComponent<CardMoving>().isOpen == false)
                {
                    tapObject.GetComponent<CardMoving>().Tap();
                    // Blocks further taps until CheckResult clears the flag one second later.
                    isLoading = true;


                    SoundManager.GetComponent<SoundManager>().PlaySE(35);


                    //1秒後にチェックするように呼び出す
                    Invoke("CheckResult", 1.0f);
                }
                
            }
        }
        //---------------------------------------------------
    }


    //マルのアニメーション
    IEnumerator MaruAnimation(float waitTime,int p01,int p02)
    {
        // Keeps the marks visible. CheckResult passes 2 seconds, which ends before the 3-second
        // ResetCard that follows the last pair.
        yield return new WaitForSeconds(waitTime);
        cards[p01].SetActive(false);
        cards[p02].SetActive(false);
        Maru01.SetActive(false);
        Maru02.SetActive(false);
    }


    //カードをリセットする
    public void ResetCard()
    {
        // Shows every card in play again, including matched ones that MaruAnimation hid; what
        // Reset clears on each card is up to CardMoving.
        for (int i = 0; i < max_card; i++)
        {
            cards[i].GetComponent<CardMoving>().Reset();
            cards[i].SetActive(true);
        }
    }

    //結果を判定する
    void CheckResult()
    {
        // The tap's block on input ends here; a shuffle below blocks it again until FinishSuffle.
        isLoading = false;

        // With two cards open the pair is judged; with one open, only a burnt card needs handling.
        if (CheckDobleOpen())
        {

            //同じカードか調べる
            int firstType = 0;
            int firstIndex = 0;
            
            //焦げカードがあるか
            bool check = false;

            //成功したかどうか
            bool suc = false;

            // Pairs the first open non-burnt card (firstType, firstIndex) with a later open card.
            // Card types 1 to 9 are all non-zero, so firstType > 0 means the first card has been
            // picked. Type 99 marks a burnt card and never counts as a match.
            for (int i=0;i< max_card;i++)
            {
                if (cards[i].GetComponent<CardMoving>().isOpen)
                {
                    if (firstType > 0)
                    {
                        // A matching second card finishes both cards: they are marked, closed and
                        // later hidden, so the flip-back loop below skips them.
                        if (firstType == cards[i].GetComponent<CardMoving>().cardtype)
                        {
                            Debug.Log("成功！");
                            suc = true;
                            Success();
                            cards[i].GetComponent<CardMoving>().isFinish = true;
                            cards[i].GetComponent<CardMoving>().isOpen = false;

                            cards[firstIndex].GetComponent<CardMoving>().isFinish = true;
                            cards[firstIndex].GetComponent<CardMoving>().isOpen = false;

                            Maru01.transform.localPosition = cards[i].transform.localPosition;
                            Maru02.transform.localPosition = cards[firstIndex].transform.localPosition;

                            Maru01.SetActive(true);
                            Maru02.SetActive(true);

                            StartCoroutine(MaruAnimation(2.0f,i,firstIndex));

                            break;
                        }
                        else
                        {
                            // A different card that is not burnt is passed over; no penalty
                            // applies, and both cards are flipped back below.
                            if (cards[i].GetComponent<CardMoving>().cardtype == 99)
                            {
                                check = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (cards[i].GetComponent<CardMoving>().cardtype != 99) //焦げカードじゃなかった場合
                        {
                            firstType = cards[i].GetComponent<CardMoving>().cardtype;
                            firstIndex = i;
                        }
                        else
                        {
                            //最初のカードが焦げカード
                            check = true;
                            break;
                        }
                    }
                }
            }

            //全カードめくる
            for (int i = 0; i < max_card; i++)
            {
                // Every card still open is flipped back through Tap; matched cards already have
                // isOpen false.
                if(cards[i].GetComponent<CardMoving>().isOpen)
                {
                    cards[i].GetComponent<CardMoving>().Tap();
                }
            }

            //焦げカードがめくられていたのでシャッフル
            if (check)
            {
                CheckDobleOpen();

                Shuffle();
            }else if (suc)
            {
                //カード全員消えたので一周目はやりなおし
                int finish = 0; //完成したカードの数
                // Burnt cards never finish, so 8 finished cards is all four pairs in normal mode
                // and 18 is all nine in challenge mode.
                for (int i = 0; i < max_card; i++)
                {
                    if (cards[i].GetComponent<CardMoving>().isFinish)
                    {
                        finish++;
                    }
                }
                if (!MainController.isChallengeMode && finish == 8)
                {
                    
                    // The 3-second delay lets MaruAnimation hide the last pair at 2 seconds before
                    // the whole board comes back.
                    Invoke("ResetCard",3.0f);
                }else if(MainController.isChallengeMode && finish == 18)
                {
                    Invoke("ResetCard", 3.0f);
                }
                
            }

        }
        else
        {
            //めくったカードが焦げカードならシャッフル
            bool check = false;
            // For example, if the first tap opens card 3 (type 99), it is flipped back and the
            // board shuffles.
            for (int i = 0; i < max_card; i++)
            {
                if (cards[i].GetComponent<CardMoving>().isOpen)
                {
                    if(cards[i].GetComponent<CardMoving>().cardtype == 99)
                    {
                        Debug.Log("焦げカードなのでシャッフル");
                        // Closed before Shuffle so no card stays open through the swap.
                        cards[i].GetComponent<CardMoving>().Tap();
                        check = true;
                        break;
                    }
                }
            }

            if (check)
            {
                Shuffle();
            }
        }


    }

    //----------------シャッフル--------------------------------
    void Shuffle()
    {
        // Blocks taps until FinishSuffle; set again here because CheckResult has just cleared it.
        isLoading = true;

        SoundManager.GetComponent<SoundManager>().PlaySE(36);

        // Where each card ends up. Tweens move nothing until later, so the swaps trade these
        // spots rather than the cards' current positions.
        Vector3[] spots = new Vector3[max_card];
        for (int k = 0; k < max_card; k++)
        {
            spots[k] = cards[k].GetComponent<Transform>().localPosition;
        }

        //カードをシャッフル
        for (int k = 0; k < max_card; k++)
        {
            // The partner index includes k itself and repeats are allowed, so a card can be
            // swapped several times in one pass. Each swap starts from the spots the earlier swaps
            // left, and the later tween on a card wins, so every card ends on a spot of its own.
            int i = Random.Range(0, max_card);
            Transform card01 = cards[k].GetComponent<Transform>();
            Transform card02 = cards[i].GetComponent<Transform>();
            Vector3 spot01 = spots[k];
            Vector3 spot02 = spots[i];

            // First leg swings card k outward (x and y scaled by 1.5) before landing on card i's
            // spot; waypoint02 mirrors it, so the two cards trade places. When i equals k, both
            // tweens target the same card and it keeps its spot.
            Vector3[] waypoint01 =
            {
                new Vector3(spot01.x*1.5f, spot02.y*1.5f, spot01.z),
                spot02,
            };

            Vector3[] waypoint02 =
            {
                new Vector3(spot02.x*1.5f, spot01.y*1.5f, spot02.z),
                spot01,
            };

            // Both tweens run 1.5 seconds along a Catmull-Rom curve through the outward point.
            card02.DOLocalPath(waypoint02, 1.5f, PathType.CatmullRom).SetEase(Ease.OutQuad);
            card01.DOLocalPath(waypoint01, 1.5f, PathType.CatmullRom).SetEase(Ease.OutQuad);
            spots[k] = spot02;
            spots[i] = spot01;
        }

        // Two seconds outlasts the 1.5-second tweens, so taps resume only after the cards land.
        Invoke("FinishSuffle", 2.0f);
    }

    //シャッフル完了--------------
    public void FinishSuffle()
    {
        isLoading = false;
    }


    //カードが2枚開いてるか判定する--------------------------------
    bool CheckDobleOpen()
    {
        // max_card stays 0 until Init runs, so no card counts as open before then.
        if (max_card == 0)
        {
            return false;
        }

        int openCount = 0; //2以上ならカード2枚を開いている判定
        for (int i = 0; i < max_card; i++)
        {
            if (cards[i].GetComponent<CardMoving>().isOpen)
            {
                openCount++;
            }
        }

        // Counting at least two, rather than exactly two, also reports true for three or more open
        // cards.
        if (openCount >= 2)
        {
            return true;
        }

        return false;


    }


    //ゲームのスタート用---------
    public void GameStart()
    {
        // Hides the rule screen and every HUD item, leaving the UI canvas for the start text.
        CanvasUI.SetActive(true);
        BackButton.SetActive(false);
        ScoreText.SetActive(false);
        TimerText.SetActive(false);
        StartText.SetActive(false);
        CanvasRule.SetActive(false);
        SoundManager.GetComponent<SoundManager>().StopBGM();
        SoundManager.GetComponent<SoundManager>().PlaySE(1);
        // Chains StartAnimation after one second, then FinishAnimation two seconds later, so play
        // begins about three seconds after this call.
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
        CanvasGame.SetActive(true);
        // Init runs last, once the game canvas is active, because it turns cards on and starts the
        // countdown.
        Init();
    }
}
