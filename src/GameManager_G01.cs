/*
 * Runs a stacking round: the player drags a spawned piece with the mouse and releases it onto the
 * stack. The round ends when a piece falls out or the 60-second timer reaches zero. GameStart
 * chains StartAnimation and FinishAnimation by Invoke, and FinishAnimation calls Init, which
 * resets state and starts the loop and StateReset coroutines. Update waits while CheckMove reports
 * motion, then calls CreateCopy and GenerateObj to offer the next piece, and GenerateObj first
 * lifts the camera above the stack. On game over, SetGameOver stores the score in
 * MainController.resultScore and calls GameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager_G01 : GameManager
{
    /// <summary>
    /// Counts released pieces and is shown as the score; on Continue, Init seeds it from
    /// MainController.resultScore.
    /// </summary>
    public static int objNum = 0;
    [SerializeField]
    public GameObject[] objects;   //生成するゲームオブジェクト

    public Camera mainCamera;
    private GameObject geneObj;
    /// <summary>
    /// True from the spawn of a piece until StateReset clears it 0.1 s after that piece is dropped.
    /// </summary>
    public bool isGene;
    public bool isFall;
    public bool isGameOverCameraMove;
    /// <summary>
    /// Holds every released piece in drop order; CheckMove, CheckCamera and CreateCopy all walk it.
    /// </summary>
    public List<GameObject> set_objects;

    public GameObject baseObj;
    public GameObject CanvasUI;
    public GameObject CanvasRule;
    public GameObject BackButton;
    public GameObject StartAnime;
    public GameObject ScoreText;

    public GameObject cameraController;

    public Sprite Face;

    //Timer
    public GameObject TimerText;
    private int Timer;

    /// <summary>
    /// Seconds since the last release. Init sets it to 2 so the first piece appears at once; after
    /// a drop it is 0, so the next piece waits at least two loop ticks.
    /// </summary>
    private int GeneTerm;


    /// <summary>
    /// Object tagged CopyObj whose children are inactive clones of the stack, rebuilt before each
    /// new piece.
    /// </summary>
    private GameObject CopyObj;
    public GameObject CopyObjPrefab;

    private GameObject SoundManager;


    /// <summary>
    /// Height at which new pieces spawn, starting at 4.0 and rising 0.1 per camera step. If it is
    /// still exactly 4.0 at game over, the camera never rose, so the results open without the
    /// scroll back down.
    /// </summary>
    public float pivotHeight = 4.0f;


    // Start is called before the first frame update
    void Start()
    {
        baseObj.SetActive(false);
        CanvasUI.SetActive(false);
        CanvasRule.SetActive(true);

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

    //無限ループ
    IEnumerator loop()
    {
        while (true)
        {
            // Ticks once per second; while the round is not over, each tick decrements Timer and
            // increments GeneTerm.
            yield return new WaitForSeconds(1.0f);

            if (gameMode != GAME_MODE.GAMEOVER)
            {

                Timer--;
                GeneTerm++;

                //Timer
                if (Timer <= 0)
                {
                    Timer = 0;
                    TimerText.GetComponent<Text>().text = string.Empty + Timer;
                    gameMode = GAME_MODE.GAMEOVER;

                    baseObj.GetComponent<SpriteRenderer>().sprite = Face;

                    if (pivotHeight == 4.0f)
                    {
                        Invoke("SetGameOver", 0.5f);
                    }
                    else
                    {
                        isGameOverCameraMove = true;
                    }
                }
                else if (Timer == 4)
                {
                    // Plays a warning sound once, when four seconds remain.
                    SoundManager.GetComponent<SoundManager>().PlaySE(3);
                }
            }
        }
    }

    /// <summary>
    /// Copies a piece under the same parent with the same local position and scale; CreateCopy then
    /// moves the copy under CopyObj.
    /// </summary>
    public GameObject Clone(GameObject go)
    {
        GameObject newObj = Instantiate(go) as GameObject;
        newObj.transform.parent = go.transform.parent;
        newObj.transform.localPosition = go.transform.localPosition;
        newObj.transform.localScale = go.transform.localScale;
        return newObj;
    }



    void Init()
    {
        gameMode = GAME_MODE.PLAY;
        objNum = 0;
        Timer = 60;
        GeneTerm = 2;

        set_objects = new List<GameObject>();

        //CopyObj
        if (!MainController.isContinue)
        {
            // On a new round, an existing CopyObj is reused and one is created only if none is
            // found. On Continue, its old clones are cleared and objNum takes the carried-over
            // score.
            CopyObj = GameObject.FindGameObjectWithTag("CopyObj");

            if (CopyObj == null)
            {
                CopyObj = Instantiate(CopyObjPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            }
            else
            {
                CopyObj = GameObject.FindGameObjectWithTag("CopyObj");
            }
        }
        else
        {
            CopyObj = GameObject.FindGameObjectWithTag("CopyObj");
            if (CopyObj != null)
            {
                foreach (Transform n in CopyObj.transform)
                {
                    Destroy(n.gameObject);
                }
            }
            else
            {
                CopyObj = Instantiate(CopyObjPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            }

            objNum = MainController.resultScore;
        }

        // Setting this true makes GenerateObj run its camera check at least once before spawning.
        CameraController.isCollision = true;
        StartCoroutine(StateReset());
        StartCoroutine(loop());
    }

    // Update is called once per frame
    void Update()
    {
        //gameOver時
        if (gameMode != GAME_MODE.PLAY)
        {
            if(gameMode == GAME_MODE.GAMEOVER)
            {
                if(isGameOverCameraMove)
                {
                    // Scrolls the camera down 0.05 per frame until it reaches y 0 at or below the
                    // base, then snaps it there, at its own depth, and opens the results after one
                    // second.
                    if (mainCamera.transform.localPosition.y <= 0)
                    {
                        mainCamera.transform.localPosition = new Vector3(0, 0, mainCamera.transform.localPosition.z);
                        isGameOverCameraMove = false;
                        Invoke("SetGameOver", 1.0f);
                    }
                    else
                    {
                        mainCamera.transform.Translate(0, -0.05f, 0);
                    }
                }
                
            }
            return;
        }

        // While any placed piece is moving or out and no piece is held, nothing spawns; CheckMove
        // also starts the game over for a piece that is out.
        if (CheckMove() && isGene == false)
        {
            return;
        }


        if (!isGene)
        {
            // The score text changes only once objNum is above zero, so its initial text stays
            // until the first drop.
            if(objNum > 0)
            { 
                ScoreText.GetComponent<Text>().text = string.Empty + objNum;
            }

            if (GeneTerm > 1)
            {
                // CreateCopy runs before GenerateObj, so the snapshot holds the stack without the
                // new piece.
                CreateCopy();

                StartCoroutine(GenerateObj());
                isGene = true;
            }
        }
        else
        {
            Vector2 mouseVec;

            // Clamps the cursor's world y to at least -2.4, so the held piece can't go lower; a
            // cursor at y -3.0 puts the piece at y -2.4.
            if (mainCamera.ScreenToWorldPoint(Input.mousePosition).y > -2.4f)
            {
                mouseVec = new Vector2(mainCamera.ScreenToWorldPoint(Input.mousePosition).x, mainCamera.ScreenToWorldPoint(Input.mousePosition).y);
            }
            else
            {
                mouseVec = new Vector2(mainCamera.ScreenToWorldPoint(Input.mousePosition).x, -2.4f);
            }


            //PressUp
            if (Input.GetMouseButtonUp(0))
            {
                // Releases the piece only while it is held (not falling and still kinematic). It
                // becomes a dynamic body with solid colliders, joins set_objects and adds one to
                // the score.
                if (isFall == false && geneObj.GetComponent<Rigidbody2D>().isKinematic == true)
                {
                    geneObj.transform.position = mouseVec;
                    geneObj.GetComponent<Rigidbody2D>().isKinematic = false;

                    if (geneObj.GetComponent<BoxCollider2D>() != null)
                    {
                        geneObj.GetComponent<BoxCollider2D>().isTrigger = false;
                    }

                    if (geneObj.GetComponent<CircleCollider2D>() != null)
                    {
                        geneObj.GetComponent<CircleCollider2D>().isTrigger = false;
                    }


                    set_objects.Add(geneObj);

                    objNum++;
                    isFall = true;
                    GeneTerm = 0;
                    SoundManager.GetComponent<SoundManager>().PlaySE(14);
                }

            }
            //PressDown中
            else if (Input.GetMouseButton(0))
            {
                if (isFall == false && geneObj.GetComponent<Rigidbody2D>().isKinematic == true)
                {
                    geneObj.transform.position = mouseVec;
                }

            }

            // The timer text refreshes only in this branch, that is, while a piece is held.
            if (Timer >= 0)
            {
                TimerText.GetComponent<Text>().text = string.Empty + Timer;
            }
        }



    }


    //落とした後の初期化処理
    IEnumerator StateReset()
    {
        // Waits until a drop sets isFall, then after 0.1 s clears both flags so Update can spawn
        // the next piece; repeats until game over.
        while (gameMode != GAME_MODE.GAMEOVER)
        {
            yield return new WaitUntil(() => isFall == true);
            yield return new WaitForSeconds(0.1f);

            isFall = false;
            isGene = false;
        }
    }

    //オブジェクト生成
    IEnumerator GenerateObj()
    {
        // At the end of each frame, if any placed piece lies above the camera's lower edge, the
        // camera controller, main camera and pivotHeight rise by 0.1 and the check repeats;
        // otherwise the loop ends and the piece spawns.
        while(CameraController.isCollision == true)
        {
            yield return new WaitForEndOfFrame();

            //カメラの位置にオブジェクトがあるか
            if(CheckCamera())
            {
                CameraController.isCollision = false;
            }
            else
            {
                cameraController.transform.Translate(0, 0.1f, 0);
                mainCamera.transform.Translate(0, 0.1f, 0);

                pivotHeight += 0.1f;
            }
        }

        Debug.Log("オブジェクト生成");

        // Challenge mode draws from the whole objects array, while normal mode uses only indices 0
        // to 2, so the array needs at least three entries.
        if (MainController.isChallengeMode)  //ChallengeMode:全オブジェクト生成
        {
            geneObj = Instantiate(objects[Random.Range(0, objects.Length)], new Vector2(0, pivotHeight), Quaternion.identity);
        }
        else  //Normal:3オブジェクトに絞る
        {
            int r = Random.Range(0, 3);

            if (r == 0)
            {
                geneObj = Instantiate(objects[0], new Vector2(0, pivotHeight), Quaternion.identity);
            }
            else if (r == 1)
            {
                geneObj = Instantiate(objects[1], new Vector2(0, pivotHeight), Quaternion.identity);
            }
            else
            {
                geneObj = Instantiate(objects[2], new Vector2(0, pivotHeight), Quaternion.identity);
            }
        }

        // A kinematic body with trigger colliders hangs at pivotHeight without pushing the stack
        // until it is released.
        geneObj.GetComponent<Rigidbody2D>().isKinematic = true;


        if (geneObj.GetComponent<BoxCollider2D>() != null)
        {
            geneObj.GetComponent<BoxCollider2D>().isTrigger = true;
        }

        if (geneObj.GetComponent<CircleCollider2D>() != null)
        {
            geneObj.GetComponent<CircleCollider2D>().isTrigger = true;
        }

    }

    public void Rotate()
    {
        // Turns the held piece 30° clockwise, only while it is held: not falling, and still
        // kinematic, so a released piece on the stack is never turned.
        if (isFall==false && geneObj.GetComponent<Rigidbody2D>().isKinematic == true)
        {
            geneObj.transform.Rotate(0, 0, -30);
        }
    }
    public void Retry()
    {

    }
    //ゲームオーバー時にシーン遷移
    public void SetGameOver()
    {
        CameraController.isCollision = false;

        // After a timeout every counted piece scores; otherwise the round ended by a fall, and one
        // is taken off. For example, objNum 8 gives 8 with Timer 0 and 7 with Timer 12.
        if (objNum > 0)
        {
            if (Timer == 0)
                MainController.resultScore = objNum;
            else
                MainController.resultScore = objNum - 1;
        }
        else
        {
            MainController.resultScore = 0;
        }

        GameOver();
    }

    void CreateCopy()
    {
        // Removes the previous clones, then clones each placed piece under CopyObj, inactive.
        foreach (Transform n in CopyObj.transform)
        {
            Destroy(n.gameObject);
        }

        for (int i = 0; i < set_objects.Count; i++)
        {
            GameObject newObj = Clone(set_objects[i]);
            newObj.transform.parent = CopyObj.transform;

            newObj.SetActive(false);
        }
    }




    /// <summary>
    /// Returns true and starts game over (only once, guarded by gameMode) if any piece has status
    /// OUT, and true if any piece has status MOVE. It returns false when the list is empty or every
    /// piece is still.
    /// </summary>
    bool CheckMove()
    {
        if (set_objects.Count == 0) return false;

        for (int i = 0; i < set_objects.Count; i++)
        {
             if (set_objects[i].GetComponent<BalanceObject>().status == BalanceObject.STATUS.OUT)
             {
                if (gameMode != GAME_MODE.GAMEOVER)
                {
                    SoundManager.GetComponent<SoundManager>().PlaySE(15);
                    gameMode = GAME_MODE.GAMEOVER;

                    baseObj.GetComponent<SpriteRenderer>().sprite = Face;

                    // Same choice as at timeout, but the results open after a 1.0 s delay here
                    // instead of 0.5 s.
                    if (pivotHeight == 4.0f)
                    {
                        Invoke("SetGameOver", 1.0f);
                    }
                    else
                    {
                        isGameOverCameraMove = true;
                    }
                }

               return true;
             }

        }

        for (int i = 0; i < set_objects.Count; i++)
        {
            if (set_objects[i].GetComponent<BalanceObject>().status == BalanceObject.STATUS.MOVE)
            {
                return true;
            }
        }

        return false;
    }


    bool CheckCamera()
    {
        if (set_objects.Count == 0) return true;

        // Each part is truncated to int separately: controller y 5.7 and sprite height 3 give 5 -
        // 1 = 4, so a piece at local y 4.2 blocks and the camera keeps rising.
        int cameraBottom = (int)cameraController.GetComponent<Transform>().localPosition.y - (int)(cameraController.GetComponent<SpriteRenderer>().bounds.size.y / 2);

        for (int i = 0; i < set_objects.Count; i++)
        {

            if (set_objects[i].GetComponent<Transform>().localPosition.y > cameraBottom)
            {
                Debug.Log("カメラに触れている");
                return false;
            }
        }


        return true;


    }
    /// <summary>
    /// Hides the rule screen and shows the game canvas with its score, timer and back button
    /// hidden. StartAnimation follows after 1 s and FinishAnimation 2 s later, so play begins about
    /// 3 s after this call.
    /// </summary>
    public void GameStart()
    {
        CanvasUI.SetActive(true);
        BackButton.SetActive(false);
        ScoreText.SetActive(false);
        StartAnime.SetActive(false);
        TimerText.SetActive(false);
        CanvasRule.SetActive(false);
        baseObj.SetActive(true);


        //Gameオブジェクトの表示
        SoundManager.GetComponent<SoundManager>().StopBGM();
        SoundManager.GetComponent<SoundManager>().PlaySE(1);
        Invoke("StartAnimation", 1.0f);
    }

    void StartAnimation()
    {
        StartAnime.SetActive(true);
        SoundManager.GetComponent<SoundManager>().PlaySE(2);
        Invoke("FinishAnimation", 2.0f);
    }

    void FinishAnimation()
    {
        ScoreText.SetActive(true);
        TimerText.SetActive(true);
        BackButton.SetActive(true);
        StartAnime.SetActive(false);
        Init();
    }

}
