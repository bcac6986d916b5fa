/*
 * Runs the corn-scooping minigame. Corn pieces wander in a box, the player drags one with a finger
 * object, and a scoop button lifts the spoon with every corn resting on it, adding their count to
 * the score. Start and GameStart show the rule screen and run a timed start sequence that ends in
 * Init, which activates max_corn corns and starts a 60-second countdown loop. A corn whose
 * CircleCollider2D is enabled is still in play; scooped corns stay disabled until ResetCorns(true)
 * refills the field. Every second (challenge mode) or third scoop triggers a bread event that
 * reshuffles loose corns twice and blocks dragging and scooping for 3.5 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager_P05 : GameManager
{
    [SerializeField] public GameObject Finger;
    [SerializeField] public Camera mainCamera;

    [SerializeField] public GameObject CanvasUI;
    [SerializeField] public GameObject CanvasRule;
    [SerializeField] public GameObject BackButton;
    [SerializeField] public GameObject StartText;
    [SerializeField] public GameObject ScoreText;
    [SerializeField] public GameObject TimerText;

    [SerializeField] public GameObject[] corns;//コーン
    [SerializeField] public GameObject Spoon;//スプーン
    [SerializeField] public GameObject ObjFrance;//フランスパン（ボタン）
    [SerializeField] public GameObject FrancePan;//フランスパン（実態）
    /// <summary>
    /// Holds indices into corns for the pieces the current scoop carries; the list is replaced on
    /// every Scoop.
    /// </summary>
    [SerializeField] public List<int> getcorns;//スプーンに乗ったコーンのリスト



    private int Score;
    public int Hp;
    private int Timer;
    private int touching_index;//触れたコーンのインデックス最大値

    private bool isTouchingCorn;//コーンと触れているか
    private bool isTouching;//スプーンと触れているか
    /// <summary>
    /// True from Scoop until the spoon passes y 6 in FixedUpdate. Another Scoop call is ignored
    /// meanwhile.
    /// </summary>
    private bool StartScoop;
    /// <summary>
    /// True during the bread event, from its start in FixedUpdate until FinishFrance.
    /// </summary>
    private bool StartFrance;
    /// <summary>
    /// Counts finished scoops toward the next bread event and is reset to 0 when the event fires.
    /// </summary>
    private int FrancePanTimer;//フランスパン

    /// <summary>
    /// Number of corns in play, set in Init: 30 in challenge mode and 20 otherwise. corns must hold
    /// at least this many.
    /// </summary>
    private int max_corn;

    private GameObject SoundManager;

    void Start()
    {
        CanvasUI.SetActive(false);
        CanvasRule.SetActive(true);
        ObjFrance.SetActive(false);
        // Every corn starts hidden; Init activates only the first max_corn.
        for (int i = 0; i < corns.Length; i++)
        {
            corns[i].SetActive(false);
        }
        

        //サウンド
        SoundManager = GameObject.FindGameObjectWithTag("Sound");
        if (SoundManager != null)
        {
            SoundManager.GetComponent<SoundManager>().PlayBGM(2);
        }

        // Challenge and continue runs skip the rule screen.
        if (MainController.isChallengeMode ||  MainController.isContinue)
        {
            GameStart();
        }
    }

    /// <summary>
    /// Counts Timer down once per second. At 0 it stores the score and ends the game, and at 4 it
    /// plays a sound effect; nothing is spawned here.
    /// </summary>
    private IEnumerator loop()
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
                    TimerText.GetComponent<Text>().text = "" + Timer;
                    gameMode = GAME_MODE.GAMEOVER;
                    MainController.resultScore = Score;
                    GameOver();
                }else if(Timer == 4){
                    SoundManager.GetComponent<SoundManager>().PlaySE(3);
                }
            }
        }
    }

    //  ゲームスタート
    private void Init()
    {
        //データ初期化
        //ミッションをクリアしてきた場合は前のゲームのスコアを引き継ぐ
        if( MainController.isContinue){
            Score = MainController.resultScore;
        }else{
            Score = 0;
        }
        
        Timer = 60;
        Hp = 3;

        if(MainController.isChallengeMode){
            max_corn = 30;
        }else{
            max_corn = 20;
        }
        
        //  コーンの生成
        for (int i = 0; i < max_corn; i++)
        {
            corns[i].SetActive(true);
            // isInit lets the corn's own wandering run.
            corns[i].GetComponent<Corn>().isInit = true;
        }
        // 操作出来る様に
        gameMode = GAME_MODE.PLAY;

        StartCoroutine(loop());

        // The finger stays hidden until TouchStart.
        Finger.SetActive(false);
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

        ScoreText.GetComponent<Text>().text = "" + Score;

        if (Timer >= 0)
        {
            TimerText.GetComponent<Text>().text = "" + Timer;
        }

        // While a touch is held and no bread event runs, the finger follows the pointer in world
        // space, and the picked corn, if any, is placed on the finger every frame.
        if (isTouching)
        {
            if(!StartFrance){
                // Only x and y of the world point are kept, so the camera's depth is dropped for
                // the 2D scene.
                Vector2 pos = new Vector2(mainCamera.ScreenToWorldPoint(Input.mousePosition).x, mainCamera.ScreenToWorldPoint(Input.mousePosition).y);
                Finger.transform.position = pos;
            
                if (isTouchingCorn)
                {
                    corns[touching_index].transform.position = pos;
                }
            }
            
        }

    }

    //コーンをリセットする処理
    private void ResetCorns(bool isAll)
    {
        // With isAll, every corn in play is hidden and its flags, collider and sorting order are
        // restored to the fresh state before it is scattered. Otherwise only corns not yet
        // collected are moved and lose isRidding, and collected ones keep their place.
        if (isAll)
        {
            for (int i = 0; i < max_corn; i++)
            {
                corns[i].SetActive(false);
                corns[i].GetComponent<Corn>().isInit = true;
                corns[i].GetComponent<Corn>().isGet = false;
                corns[i].GetComponent<Corn>().isTouch = false;
                corns[i].GetComponent<Corn>().isRidding = false;
                corns[i].GetComponent<CircleCollider2D>().enabled = true;
                corns[i].GetComponent<CircleCollider2D>().isTrigger = false;
                corns[i].GetComponent<SpriteRenderer>().sortingOrder = 2;
            }
        }

        for (int i = 0; i < max_corn; i++)
        {
            // rand is 0 to 44 and rand2 is 0 to 26, which gives x from -2.2 to 2.2 and y from
            // -1.92 to 0.68 in steps of 0.1. For example, rand 12 and rand2 5 give (-1.0, -1.42).
            int rand = UnityEngine.Random.Range(0, 45);
            int rand2 = UnityEngine.Random.Range(0, 27);
            float randamX = -2.2f + (float)(rand * 0.1);
            float randamY = -1.92f + (float)(rand2 * 0.1);
            if (isAll)
            {
                corns[i].transform.localPosition = new Vector2(randamX, randamY);
                // The corn is reactivated after its position is set, so it appears at the new
                // place.
                corns[i].SetActive(true);
            }
            else
            {
                if (!corns[i].GetComponent<Corn>().isGet)
                {
                    corns[i].GetComponent<Corn>().isRidding = false;
                    corns[i].transform.localPosition = new Vector2(randamX, randamY);
                }
            }

        }
    }

    void FixedUpdate()
    {
        // While a scoop runs, the spoon and every carried corn rise 0.1 per step together, so the
        // corns stay on the spoon.
        if (StartScoop)
        {
            Spoon.transform.Translate(0, 0.1f, 0);
            for (int j = 0; j < getcorns.Count; j++)
            {
                corns[getcorns[j]].transform.Translate(0, 0.1f, 0);
            }

            // Past y 6 the scoop ends. Carried corns become collected, which stops their
            // wandering, and they return to sorting order 2.
            if (Spoon.transform.localPosition.y > 6.0f)
            {
                for (int j = 0; j < getcorns.Count; j++)
                {
                    corns[getcorns[j]].GetComponent<Corn>().isGet = true;
                    corns[getcorns[j]].GetComponent<SpriteRenderer>().sortingOrder = 2;
                }

                // One point per carried corn; an empty scoop adds nothing.
                Score = Score + getcorns.Count;

                // result counts every collected corn so far, not only this scoop's. The same loop
                // clears isRidding on all corns in play.
                int result = 0;
                for (int i = 0; i < max_corn; i++)
                {
                    if (corns[i].GetComponent<Corn>().isGet)
                    {
                        result++;
                    }

                    corns[i].GetComponent<Corn>().isRidding = false;
                }

                StartScoop = false;
                Spoon.GetComponent<SpriteRenderer>().sortingOrder = 1;
                // The spoon returns to its rest height for the next scoop.
                Spoon.transform.localPosition = new Vector2(Spoon.transform.localPosition.x, -1.2f);

                // When every corn in play is collected, the field is refilled and all the corns
                // are scattered again.
                if (result == max_corn)
                {
                    Debug.Log("コーンを全てすくったから復活させる");
                    ResetCorns(true);
                }
                else
                {
                    Debug.Log("ゲットしたコーンの数:" + result);
                }

                // Every finished scoop counts, even an empty one. The bread event fires after 2
                // scoops in challenge mode and after 3 otherwise.
                FrancePanTimer++;
                int maxTimer = 0;
                
                if(MainController.isChallengeMode){
                    maxTimer = 2;
                }else{
                    maxTimer = 3;
                }
                //フランスパン
                if(FrancePanTimer >= maxTimer){
                    // StartFrance blocks Scoop and finger dragging. Loose corns are reshuffled at
                    // 1 and 2 seconds, and the button returns at 3.5 seconds.
                    StartFrance = true;
                    FrancePanTimer = 0;
                    ObjFrance.SetActive(false);
                    FrancePan.SetActive(true);
                    Invoke("FranceReset",1f);
                    Invoke("FranceReset",2f);
                    Invoke("FinishFrance",3.5f);
                }

            }
        }

    }

    private void FranceReset()
    {
        SoundManager.GetComponent<SoundManager>().PlaySE(27);
        // Only corns not yet collected are moved.
        ResetCorns(false);
    }

    private void FinishFrance()
    {
        ObjFrance.SetActive(true);
        FrancePan.SetActive(false);
        StartFrance = false;
    }

    //スプーンをいじるボタン
    public void Scoop()
    {
        // No scoop is allowed during the bread event, and none while one is already rising.
        if(StartFrance){
            return;
        }
        if (!StartScoop)
        {
            SoundManager.GetComponent<SoundManager>().PlaySE(26);
            // First pass: every corn still in play stops wandering, and its collider becomes a
            // trigger.
            for (int i = 0; i < max_corn; i++)
            {
                //有効なコーンだったら
                if (corns[i].GetComponent<CircleCollider2D>().enabled)
                {
                    corns[i].GetComponent<Corn>().isInit = false;
                    corns[i].GetComponent<CircleCollider2D>().isTrigger = true;
                }
            }

            getcorns = new List<int>();
            // Second pass picks the corns flagged as resting on the spoon. Disabling their
            // collider removes them from every later in-play check, and sorting order 4 draws them
            // over the spoon at 3.
            for (int i = 0; i < max_corn; i++)
            {

                if (corns[i].GetComponent<Corn>().isRidding)
                {
                    getcorns.Add(i);
                    corns[i].GetComponent<CircleCollider2D>().enabled = false;
                    corns[i].GetComponent<Corn>().isInit = false;
                    corns[i].GetComponent<SpriteRenderer>().sortingOrder = 4;
                }
            }
            Debug.Log("コーンの数：" + getcorns.Count);




            // Third pass returns the corns left behind to solid colliders, clears their spoon flag
            // and lets them wander again.
            for (int i = 0; i < max_corn; i++)
            {
                if (corns[i].GetComponent<CircleCollider2D>().enabled)
                {
                    corns[i].GetComponent<CircleCollider2D>().isTrigger = false;
                    corns[i].GetComponent<Corn>().isRidding = false;
                    corns[i].GetComponent<Corn>().isInit = true;
                }
            }
            Spoon.GetComponent<SpriteRenderer>().sortingOrder = 3;
            // FixedUpdate starts lifting the spoon from the next physics step.
            StartScoop = true;
        }
    }

    public void CheckOnSpoon()
    {

    }

    //指をタッチした時
    public void TouchStart()
    {
        Debug.Log("タッチスタート");
        // A new touch begins with no corn picked; FingerHit picks one when the finger enters a
        // corn.
        touching_index = 0;
        isTouchingCorn = false;
        isTouching = true;
        Finger.SetActive(true);
    }

    //指を離した時
    public void TouchEnd()
    {
        Debug.Log("タッチ終了");
        // Releases the picked corn where it lies, clears isHaving so Finger reacts to contacts
        // again, and clears isTouch on every corn in play.
        touching_index = 0;
       
        isTouching = false;
        isTouchingCorn = false;
        Finger.SetActive(false);
        Finger.GetComponent<Finger>().isHaving = false;
        for (int i = 0; i < max_corn; i++)
        {
            if (corns[i].GetComponent<CircleCollider2D>().enabled)
            {
                if (corns[i].GetComponent<Corn>().isTouch)
                {
                    corns[i].GetComponent<Corn>().isTouch = false;
                }
            }
        }

    }

    //指とのあたり判定

    public void FingerHit()
    {
        // Scans the corns in play that Finger has flagged. When several are flagged, the highest
        // index wins, because later matches overwrite earlier ones. isHaving then makes Finger
        // ignore further contacts until TouchEnd.
        for (int i = 0; i < max_corn; i++)
        {
            if (corns[i].GetComponent<CircleCollider2D>().enabled)
            {
                if (corns[i].GetComponent<Corn>().isTouch)
                {
                    touching_index = i;
                    isTouchingCorn = true;
                    Finger.GetComponent<Finger>().isHaving = true;
                }
            }
        }
    }

    //  スタート
    public void GameStart()
    {
        CanvasUI.SetActive(true);
        BackButton.SetActive(false);
        ScoreText.SetActive(false);
        TimerText.SetActive(false);
        StartText.SetActive(false);

        CanvasRule.SetActive(false);
        // The bread button is shown from the start of the game sequence.
        ObjFrance.SetActive(true);

        //  サウンド
        SoundManager.GetComponent<SoundManager>().StopBGM();
        SoundManager.GetComponent<SoundManager>().PlaySE(1);

        // After 1 second StartAnimation shows the start text, and 2 seconds later FinishAnimation
        // calls Init. Invoke looks both methods up by name.
        Invoke("StartAnimation", 1f);
    }

    private void StartAnimation()
    {
        StartText.SetActive(true);
        SoundManager.GetComponent<SoundManager>().PlaySE(2);
        Invoke("FinishAnimation", 2f);
    }

    private void FinishAnimation()
    {
        ScoreText.SetActive(true);
        TimerText.SetActive(true);
        BackButton.SetActive(true);
        StartText.SetActive(false);
        Init();
    }

}
