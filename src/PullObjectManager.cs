/*
 * Lets the player launch this UI object by dragging. An EventTrigger added in Start feeds drag
 * start, drag and drag end; the arrow shows the aim, and release sets a rigidbody velocity
 * opposite to the drag. Update slows the moving object, treats a near stop as a miss and leaving
 * the play area as an immediate miss, while touching an object tagged Obj counts as a hit. Hits
 * and stalls show the mark through GameManager_G03.SetResult, and SetReady then writes result one
 * second later; GameManager_G03 reads isReady and isMoving to place and move its target.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class PullObjectManager : MonoBehaviour
{
    public GameObject gameManager;

    public bool isDraging;
    private Vector2 startPosition;
    private Vector2 pullPosition;

    public Camera mainCamera;


    /// <summary>
    /// Only ever set to 0 in this class, so the velocity decay in Update runs on every moving
    /// frame.
    /// </summary>
    private int speedKeepCount = 0;

    //コンポーネントキャッシュ用
    private Rigidbody2D rigidBodyCache;

    //移動中
    public bool isMoving;

    //セットOK
    public bool isReady;

    /// <summary>
    /// Set while a hit or stall waits for SetReady.
    /// </summary>
    public bool Check;

    //当たったかどうか
    public bool isSuccess;

    public Sprite kyuri;
    public Sprite nasu;
    public Sprite nattou;
    public Sprite ninjin;
    public GameObject Arrow;

    void Start()
    {
        this.rigidBodyCache = GetComponent<Rigidbody2D>();

        var trigger = gameObject.AddComponent<EventTrigger>();
        trigger.triggers = new List<EventTrigger.Entry>();

        var begin_entry = new EventTrigger.Entry();
        begin_entry.eventID = EventTriggerType.BeginDrag;
        begin_entry.callback.AddListener((data) => { OnBeginDrag((PointerEventData)data); });
        trigger.triggers.Add(begin_entry);

        var drag_entry = new EventTrigger.Entry();
        drag_entry.eventID = EventTriggerType.Drag;
        drag_entry.callback.AddListener((data) => { OnDrag((PointerEventData)data); });
        trigger.triggers.Add(drag_entry);

        var end_entry = new EventTrigger.Entry();
        end_entry.eventID = EventTriggerType.EndDrag;
        end_entry.callback.AddListener((data) => { OnEndDrag((PointerEventData)data); });
        trigger.triggers.Add(end_entry);

        this.isReady = true;
    }

    //オブジェクトを発射
    void setObject()
    {
        //表示
        setShow(true);

        // Every fifth object is nattou. Counts 1 to 4 pick a random vegetable; the fifth resets
        // the count to 0 and switches the base to nattou mode.
        NattouCount += 1;
        if (NattouCount >= 5)
        {
            NattouCount = 0;
            isNattou = true;
        }
        else
        {
            isNattou = false;
        }

        if (isNattou)
        {
            this.gameObject.GetComponent<Image>().sprite = nattou;
            this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(252f, 175f);
            gameManager.GetComponent<GameManager_G03>().setBaseObj(true);
        }
        else
        {
            // 0 to 2, since the int upper bound is excluded; each sprite gets its own size.
            int ran = Random.Range(0, 3);

            switch (ran)
            {
                case 0:
                    this.gameObject.GetComponent<Image>().sprite = kyuri;
                    this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(272f, 120f);
                    break;
                case 1:
                    this.gameObject.GetComponent<Image>().sprite = nasu;
                    this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(233f, 139f);
                    break;
                case 2:
                    this.gameObject.GetComponent<Image>().sprite = ninjin;
                    this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(266f, 130f);
                    break;
            }

            gameManager.GetComponent<GameManager_G03>().setBaseObj(false);
        }

        // Stops Update from picking another object until a miss or SetReady clears the flag.
        this.setObj = true;
    }

    public void setShow(bool isShow)
    {
        if(!isShow)
        {
            this.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
        else
        {
            this.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
    }

    public bool setObj = false;

    public float GetAim(Vector2 p1, Vector2 p2)
    {
        // Angle in degrees from p1 to p2; for example, p1 (0,0) and p2 (0,10) give 90.
        var dx = p2.x - p1.x;
        var dy = p2.y - p1.y;
        //ラジアンを計算
        var rad = Mathf.Atan2(dy, dx);
        //ラジアンを度に変換
        return rad * Mathf.Rad2Deg;
    }

    void Update()
    {
        if (isDraging && !isMoving)
        {
            // pullPosition is updated only in OnDrag, so the arrow points from the drag start
            // toward the last pointer position.
            Arrow.transform.rotation = Quaternion.Euler(0f, 0f, GetAim(startPosition, pullPosition));
        }
        else if(this.isReady)
        {
            if(!this.setObj)
            {
                setObject();
            }

            // While idle and ready, the object and the arrow are pinned to the launch spot each
            // frame and the arrow is hidden.
            Arrow.SetActive(false);
            Arrow.transform.position = new Vector2(0, -2.5f);
            this.gameObject.transform.position = new Vector2(0, -2.5f);
        }

        if (isMoving)
        {
            if (speedKeepCount <= 0)
            {
                // Applied once per Update call, so speed falls by 1% each frame and the rate of
                // slowing depends on frame rate.
                this.rigidBodyCache.velocity *= 0.99f;
            }

            // Dropping to 1 or below counts as a stall. isMoving is cleared so this runs once, and
            // the result waits for SetReady.
            if (this.rigidBodyCache.velocity.magnitude <= 1f)
            {

                this.rigidBodyCache.velocity = Vector2.zero;

                //失敗時の処理

                this.isSuccess = false;
                speedKeepCount = 0;

                this.Check = true;
                this.isMoving = false;

                gameManager.GetComponent<GameManager_G03>().SetResult(false);

                this.Invoke("SetReady", 1f);
            }
        }

        // The bounds are in world units, and exceeding any side counts as a miss. The object is
        // made ready at once, without the one-second wait.
        if(this.gameObject.transform.position.y > 6
            || this.gameObject.transform.position.y < -6
            || this.gameObject.transform.position.x > 4
            || this.gameObject.transform.position.x < -4)
        {
            this.rigidBodyCache.velocity = Vector2.zero;

            //失敗時の処理

            this.isSuccess = false;
            gameManager.GetComponent<GameManager_G03>().SetResult(false);
            

            if(isSuccess)
            {
                gameManager.GetComponent<GameManager_G03>().result = GameManager_G03.STATUS02.SUCCESS;
            }
            else
            {
                gameManager.GetComponent<GameManager_G03>().result = GameManager_G03.STATUS02.FAILED;
            }

            this.isMoving = false;
            speedKeepCount = 0;
            this.isReady = true;

            Check = false;
            // Clearing setObj lets the next Update pick a new object at the launch spot.
            setObj = false;
        }
    }

    /// <summary>
    /// Posts the outcome for GameManager_G03.Update to count, then returns the object to ready so
    /// Update resets it and chooses the next one.
    /// </summary>
    private void SetReady()
    {
        //成功判定
        if (isSuccess)
        {
            gameManager.GetComponent<GameManager_G03>().result = GameManager_G03.STATUS02.SUCCESS;
        }
        else
        {
            gameManager.GetComponent<GameManager_G03>().result = GameManager_G03.STATUS02.FAILED;
        }

        this.isMoving = false;
        this.Check = false;
        this.setObj = false;
        this.isReady = true;
    }

    void OnBeginDrag(PointerEventData data)
    {
        //動いているとき引っ張れないようにする
        // Nor while a hit or stall waits for SetReady: Check stays set until the result is posted.
        if (this.isDraging || this.isMoving || this.Check)
        {
            return;
        }

        Arrow.SetActive(true);

        //動いてない時のみ
        this.isSuccess = false;
        this.Check = false;

        this.isDraging = true;
        this.isReady = false;
        this.startPosition = data.position;
        //力の向きおかしなるから位置調節
        Vector2 localDragStartPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(),
            data.position, mainCamera, out localDragStartPosition);
        // Uses the pointer x converted into this object's rect space, together with the object's
        // own local y.
        Arrow.transform.localPosition = new Vector2(localDragStartPosition.x, this.gameObject.transform.localPosition.y);
    }

    void OnDrag(PointerEventData data)
    {
        if (!this.isDraging || this.isMoving)
        {
            return;
        }

        //次マウスを置いた時の
        this.pullPosition = data.position;

        Debug.Log("ドラッグ中");
    }

    void OnEndDrag(PointerEventData data)
    {
        if (!this.isDraging || this.isMoving)
        {
            return;
        }

        //引っ張る音
        gameManager.GetComponent<GameManager_G03>().ObjectPull();
        gameManager.GetComponent<GameManager_G03>().ReleaseObj();

        this.isDraging = false;

        //ドラッグ終了場所
        Vector2 drag = data.position - startPosition;

        //移動終了
        Debug.Log("7:" + data.position.x);
        Debug.Log("7:" + data.position.y);
        float pullPower = 0.05f;
        // For example, a drag from (100,100) to (100,300) gives drag (0,200) and a launch velocity
        // of (0,-10), opposite to the pull.
        Move(-drag * pullPower);
    }

    //移動する
    public void Move(Vector2 velocity)
    {
        //移動を開始してRigidBodyを使って物理的に移動させる
        this.rigidBodyCache.velocity = velocity;
        // isMoving blocks further drags and turns on the slowdown and stall check in Update.
        isMoving = true;
    }

    int NattouCount = 0;
    public bool isNattou = false;

    void OnTriggerEnter2D(Collider2D col)
    {
        //トリガーに当たったのがターゲットだったらスコアを更新
        if (col.gameObject.tag == "Obj")
        {
            Debug.Log("当たった");
            //成功判定
            isSuccess = true;
            gameManager.GetComponent<GameManager_G03>().SetResult(true);

            this.rigidBodyCache.velocity = Vector2.zero;
            speedKeepCount = 0;

            this.Check = true;
            this.isMoving = false;

            this.Invoke("SetReady", 1f);
        }
    }
}
