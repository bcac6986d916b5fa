/*
 * Controls a character that runs on the ground and rises while the button is held. A tap while
 * grounded freezes its position and lifts it 0.1 units per fixed step until release or height
 * 4.27, then hands it back to physics with only X frozen. Two line casts decide grounding, which
 * also drives a run-sprite swap every half second. Trigger contacts with tagged objects become a
 * ride, a hit or a pickup reported to GameManager_G04, and crossing x -3.24 reports FrameOut.
 */
using UnityEngine;

public class TaracoManager : MonoBehaviour {
    public GameObject gameManager;

    //接地レイヤー
    public LayerMask blockLayer;

    //コンポーネント取得用宣言
    private Rigidbody2D rbody;
    /// <summary>
    /// True when either line cast hits blockLayer; recomputed at the start of each fixed step.
    /// </summary>
    private bool canJump;
    
    //ジャンプフラグ
    private bool goJump;

    private float currentPower;

    //移動速度を定義
    const float MOVE_SPEED = 2f;

    //ジャンプ時の強さ
    private float jumpPower01 = 6.5f;

    private float jumpPower02 = 10f;


    //-----カスタム------
    private bool jumpvelocity;

    public Sprite HitFace, JumpFace,RideFace,RunFace01,RunFace02;
    /// <summary>
    /// True while the hold lift runs, from a grounded tap until release or the height limit.
    /// </summary>
    private bool isLongTapStart;

    private bool isFrameOut;

    private bool isRun01;

    /// <summary>
    /// Set on the first tagged contact and cleared by ResetHit one second later, so repeated
    /// contacts within that second are ignored.
    /// </summary>
    private bool isHiting;

    // A tap seen in Update, kept for the next fixed step, which may come a frame later.
    private bool isTapped;

    // Use this for initialization
    void Start () {
        //コンポーネント取得
        this.rbody = GetComponent<Rigidbody2D> ();

	}

    float longTapTime;
    float runFaceTime;

    // Update is called once per frame
    void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            isTapped = true;
        }
    }

    /// <summary>
    /// The casts run from points 0.3 units left and right of the centre down to 0.1 below it, so
    /// ground under either side counts.
    /// </summary>
    void FixedUpdate () {


        //接地判定
        this.canJump = Physics2D.Linecast(transform.position - transform.right * 0.3f,
            transform.position - transform.up * 0.1f, blockLayer)
                  || Physics2D.Linecast(transform.position + transform.right * 0.3f,
                        transform.position - transform.up * 0.1f, blockLayer);

        if (isLongTapStart)
        {
            //長押ししている間
            if (Input.GetMouseButton(0))
            {
                // For example, starting from y 0 the lift adds 0.1 on 43 steps to reach about 4.3,
                // and the next step, seeing 4.27 or more, ends it.
                if (this.transform.localPosition.y < 4.27)
                {
                    this.transform.localPosition = new Vector3(this.transform.localPosition.x
                        , this.transform.localPosition.y + 0.1f, 0);
                }
                else
                {
                    isRun01 = true;
                    this.gameObject.GetComponent<SpriteRenderer>().sprite = RunFace01;
                    // Restores physics with X still frozen, so the character falls straight back
                    // down.
                    this.rbody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
                    isLongTapStart = false;
                }
            }
            //長押し終了
            else
            {
                isRun01 = true;
                this.gameObject.GetComponent<SpriteRenderer>().sprite = RunFace01;
                this.rbody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
                isLongTapStart = false;
            }
        }

        /*------クリック-------*/
        //ボタンが押された時ジャンプ力を与える（地面についていたら//パターンを変える//歯車上におりたかったら地面
        else if (isTapped && canJump)
        {
            this.gameManager.GetComponent<GameManager_G04>().TaracoJump();
            isLongTapStart = true;
            // FreezePosition holds the body still, so only the direct position changes above move
            // it during the lift.
            this.rbody.constraints = RigidbodyConstraints2D.FreezePosition;
            this.gameObject.GetComponent<SpriteRenderer>().sprite = JumpFace;

        }

        //当たり判定ONリセット
        else
        {
            // Reapplied on every other step, which also lifts the full freeze a hit sets by the
            // next fixed step.
            this.rbody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        }
        // Cleared on every step, so a tap that arrives while airborne or during the lift is
        // dropped rather than saved.
        isTapped = false;
        if (canJump)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts physics
            // time; past 0.5 s it swaps between the two run sprites.
            runFaceTime += Time.deltaTime;

            if (runFaceTime > 0.5f)
            {
                runFaceTime = 0f;

                if (isRun01)
                {
                    isRun01 = false;
                    this.gameObject.GetComponent<SpriteRenderer>().sprite = RunFace02;
                }
                else
                {
                    isRun01 = true;
                    this.gameObject.GetComponent<SpriteRenderer>().sprite = RunFace01;
                }
            }
        }

        // isFrameOut is never cleared here, so FrameOut is reported once.
        if(this.gameObject.transform.position.x < -3.24f && !isFrameOut)
        {
            isFrameOut = true;
            this.gameManager.GetComponent<GameManager_G04>().FrameOut();
        }
    }

    public void ResetFace()
    {
        isRun01 = true;
        this.gameObject.GetComponent<SpriteRenderer>().sprite = RunFace01;
    }
    public void ResetHit()
    {
        isHiting = false;
    }

    /// <summary>
    /// ジャンプボタンを押したらジャンプさせる
    /// </summary>
    public void PushJumpButton()
    {
        if (canJump)
        {
            goJump = true;
        }
        else
        {

        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "B02" || col.gameObject.tag == "B03" || col.gameObject.tag == "B04" 
            || col.gameObject.tag == "G01" || col.gameObject.tag == "G02" || col.gameObject.tag == "G03")
        {
            if (!isHiting)
            {
                isHiting = true;

                // Height margin per tag: B03 1, B02 and G01 0.6, G02 0.4, B04 and G03 0.2.
                float belt = 0;

                if (col.gameObject.tag == "B02")
                {
                    belt = 0.6f;
                }
                else if (col.gameObject.tag == "B03")
                {
                    belt = 1f;
                }
                else if (col.gameObject.tag == "B04")
                {
                    belt = 0.2f;
                }
                else if (col.gameObject.tag == "G01")
                {
                    belt = 0.6f;
                }
                else if (col.gameObject.tag == "G02")
                {
                    belt = 0.4f;
                }
                else if (col.gameObject.tag == "G03")
                {
                    belt = 0.2f;
                }

                // A landing counts only when the character is above the other object by more than
                // its margin. For example, a G02 at y 1 is ridden from y 1.5 but hit from y 1.3.
                if (this.transform.position.y > col.gameObject.transform.position.y + belt)
                {
                    if (col.gameObject.tag == "G01" || col.gameObject.tag == "G02" || col.gameObject.tag == "G03")
                    {
                        Debug.Log("踏んだ");
                        col.gameObject.GetComponent<BillMoving>().isRide = true;
                        this.gameManager.GetComponent<GameManager_G04>().RideGohan();
                        this.gameObject.GetComponent<SpriteRenderer>().sprite = RideFace;
                        rbody.velocity = Vector2.zero;

                        // A ride stops the body and shows the ride face; ResetFace restores the
                        // run sprite a second later.
                        this.Invoke("ResetFace", 1.0f);
                    }
                    else
                    {
                        Debug.Log("当たった1");
                        col.gameObject.GetComponent<BillMoving>().isHit = true;
                        this.gameManager.GetComponent<GameManager_G04>().HitObj();
                        // Turning its collider into a trigger lets the character pass through what
                        // it hit; OnTriggerExit2D turns it back.
                        this.gameObject.GetComponent<BoxCollider2D>().isTrigger = true;
                        this.rbody.constraints = RigidbodyConstraints2D.FreezePosition;
                        this.gameObject.GetComponent<SpriteRenderer>().sprite = HitFace;
                        rbody.velocity = Vector2.zero;

                        this.Invoke("ResetFace", 1.0f);
                    }
                }
                else
                {

                    Debug.Log("当たった2");
                    col.gameObject.GetComponent<BillMoving>().isHit = true;
                    this.gameManager.GetComponent<GameManager_G04>().HitObj();
                    this.gameObject.GetComponent<BoxCollider2D>().isTrigger = true;
                    this.rbody.constraints = RigidbodyConstraints2D.FreezePosition;
                    this.gameObject.GetComponent<SpriteRenderer>().sprite = HitFace;
                    rbody.velocity = Vector2.zero;
                    

                    this.Invoke("ResetFace", 1.0f);
                }

                this.Invoke("ResetHit", 1.0f);
            }
        }
        else if(col.gameObject.tag == "B01")
        {
            // B01 is collected and removed without the isHiting gate.
            this.gameManager.GetComponent<GameManager_G04>().GetTamago();
            col.gameObject.GetComponent<BillMoving>().Delete();
        }
    }

    /// <summary>
    /// Any trigger exit resets the collider, whatever the other object's tag, and the constraints
    /// unless the hold lift is running, which keeps every position frozen until it ends.
    /// </summary>
    private void OnTriggerExit2D(Collider2D col)
    {
        Debug.Log("リセット");
        this.gameObject.GetComponent<BoxCollider2D>().isTrigger = false;
        if (!isLongTapStart)
        {
            this.rbody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        }
    }

}
