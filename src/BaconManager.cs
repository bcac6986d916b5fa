/*
 * Drives a rigidbody character that jumps on a button press and reports to the GameManager_P02 on
 * gameManager. Each fixed step checks its local height and calls OutArea while it is outside ±5.
 * Trigger contacts with tagged objects pick a face sprite, report points or a hit to the manager,
 * and remove the touched object through its FloatMoving component.
 */
using UnityEngine;

public class BaconManager : MonoBehaviour
{
    //動きの方向
    public enum MOVE_DIR
    {
        UP,
        DOWN,
    }
    
    //コンポーネント取得用宣言
    private Rigidbody2D rbody;

    //移動速度を定義
    const float MOVE_SPEED = 3f;

    /// <summary>
    /// Refreshed from the local y on every fixed step; Start seeds it so it holds a value before
    /// the first step.
    /// </summary>
    private float currentYPos;


    //ジャンプ時の強さ
    private float jumpPower = 200f;

    //下に移動
    private MOVE_DIR moveDirection = MOVE_DIR.DOWN;

    public GameObject gameManager;
    //ボタンの顔画像
    public Sprite  EatFace,HitFace,NomalFace;
    
    
    // Use this for initialization
    void Start()
    {
        //コンポーネント取得
        this.rbody = GetComponent<Rigidbody2D>();
        this.currentYPos = this.transform.localPosition.y;

    }

    // Update is called once per frame
    void Update()
    {
    }

    //重さに関する処理は物理演算はFixedUpdateを使用する
    void FixedUpdate()
    {

        this.currentYPos = this.transform.localPosition.y;
        // The bounds are strict, so exactly 5 or -5 still counts as inside. OutArea is called
        // again on every fixed step while the body stays out.
        if (this.currentYPos  > 5 || this.currentYPos  < -5)
        {
            gameManager.GetComponent<GameManager_P02>().OutArea();
        }
    }


    /// <summary>
    /// ゲームスタート時、高く飛ぶというボタン
    /// </summary> 
    public void PushUpButton()
    {
        gameManager.GetComponent<GameManager_P02>().BaconJump();
        // Clearing velocity first makes each jump start from rest, so a press while falling gives
        // the same rise as one from standstill.
        this.rbody.velocity = Vector2.zero;

     
            //力を加える
            rbody.AddForce(Vector2.up * jumpPower);
    }
   public void ReleaseMoveButton()
    {
        this.moveDirection = MOVE_DIR.DOWN;

    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Float01" || col.gameObject.tag == "Float02" || col.gameObject.tag == "Float03" || col.gameObject.tag == "Float04" || col.gameObject.tag == "Float05" || col.gameObject.tag == "Float06")
        {
            this.gameObject.GetComponent<SpriteRenderer>().sprite = EatFace;
            // ResetFace restores the normal face one second later. A second contact within that
            // second queues another call, so the first call can restore the face early.
            this.Invoke("ResetFace", 1.0f);
            // Point values by tag: Float01 and Float06 give 20, Float03 15, Float02 10, Float04
            // and Float05 5. For example, touching Float03 passes 15 to GetFloat.
            int floatPoint = 0;

            if (col.gameObject.tag == "Float01")
            {
                floatPoint = 20;
            }
            else if (col.gameObject.tag == "Float02")
            {
                floatPoint = 10;
            }
            else if (col.gameObject.tag == "Float03")
            {
                floatPoint = 15;
            }
            else if (col.gameObject.tag == "Float04")
            {
                floatPoint = 5;
            }
            else if (col.gameObject.tag == "Float05")
            {
                floatPoint = 5;
            }
            else if (col.gameObject.tag == "Float06")
            {
                floatPoint = 20;
            }

            gameManager.GetComponent<GameManager_P02>().GetFloat(floatPoint);

            col.gameObject.GetComponent<FloatMoving>().Delete();
        }
        else if (col.gameObject.tag == "FloatTaraco")
        {

            this.gameObject.GetComponent<SpriteRenderer>().sprite = HitFace;
            this.Invoke("ResetFace", 1.0f);
            gameManager.GetComponent<GameManager_P02>().HitTaraco();
            col.gameObject.GetComponent<FloatMoving>().Delete();
        }
        else if (col.gameObject.tag == "Float07")
        {
            // This branch schedules no ResetFace, so the hit face stays unless a call queued by an
            // earlier contact fires.
            this.gameObject.GetComponent<SpriteRenderer>().sprite = HitFace;
            gameManager.GetComponent<GameManager_P02>().HitBomb();
            col.gameObject.GetComponent<FloatMoving>().Delete();
        }
    }

    public void ResetFace()
    {
        this.gameObject.GetComponent<SpriteRenderer>().sprite = NomalFace;
    }
}
