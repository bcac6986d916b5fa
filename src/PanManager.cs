/*
 * Moves the player's pan left and right and decides egg catches and apple hits. The UI button
 * handlers set the movement direction, the catching flag and the sprite. FixedUpdate turns that
 * direction into a horizontal Rigidbody2D velocity and mirrors the sprite through its scale. An
 * egg entering the trigger opens a catch window: if the catch button is held during the first five
 * stay callbacks the egg is caught, otherwise it counts as a miss. Results go to GameManager_P03
 * on gameManager, and ResetFace restores a movement sprite one second after each reaction face.
 */
using UnityEngine;

//フライパンの挙動を管理
public class PanManager : MonoBehaviour
{
    //フライパン操作のステータス
    public enum MOVE_DIR
    {
        /// <summary>
        /// STOP is 0, so moveDirection and current_sprite start as STOP before any button press,
        /// and ResetFace leaves the sprite unchanged in that state.
        /// </summary>
        STOP = 0,   //停止
        LEFT,       //左移動
        RIGHT,      //右移動
    };

    /// <summary>
    /// Assigned in Start and used in FixedUpdate, which sets only the x velocity and keeps the
    /// body's y velocity.
    /// </summary>
    private Rigidbody2D rbody;

    //フライパンの移動速度
    private const float MOVE_SPEED = 3.0f;
    
    //フライパンの移動量
    private float moveSpeed;

    //ゲームマネージャー
    public GameObject gameManager;

    //キャッチ状態とキャッチ判定のフレーム数
    private bool isCatching;
    /// <summary>
    /// CatchLimit counts OnTriggerStay2D calls for the current egg and is reset to 0 by
    /// OnTriggerEnter2D.
    /// </summary>
    private int CatchLimit;

    //右方向と右斜め方向のスプライトを分けたため、ランダムのスプライト取得を右のスプライトのアドレスで取得を行う関係で
    //スプライトの向きは逆なのでRightオブジェクトの方をdir.leftにしてDir.RightからMoveLeftのスプライトのアドレスで取得をしている。
    //現在のフライパンのスプライト状況
    private MOVE_DIR current_sprite;

    //左方向のスプライト
    public Sprite MoveLeft;

    //右方向のスプライト
    public Sprite MoveRight;

    //キャッチ時のスプライト
    public Sprite CatchFace;
　　//右斜め方向のスプライト
    public Sprite CatchFace02;
   　//キャッチ失敗時のスプライト
    public Sprite FailFace;
　　//リンゴにあったとき
    public Sprite HitFace;

    //フライパンの実際の移動方向を制御（実際に当たった時の）
    private MOVE_DIR moveDirection;

    //キャッチ状態に使用（デフォルトで成功とするから）
    private bool isSuccess = true;
 　　//当たり判定を持つように
    //タグがEggとApple


    private void Start()
    {  
        rbody = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
    }

    void FixedUpdate()
    {  
        switch (moveDirection)
        {
            case MOVE_DIR.STOP:
                moveSpeed = 0.0f;
                break;
           
               //移動した時方向に移動をし続けるためにmoveSpeedに移動量を加える。
            case MOVE_DIR.LEFT:
                // LEFT and RIGHT set a speed of -3 or +3 and flip the x scale to -0.5 or 0.5. The
                // direction persists until ReleaseMoveButton sets STOP.
                moveSpeed = -MOVE_SPEED;

               //スプライトの向きを反転させる
                transform.localScale = new Vector2(-0.5f, 0.5f);
                break;
            case MOVE_DIR.RIGHT:
                moveSpeed = MOVE_SPEED;
                transform.localScale = new Vector2(0.5f, 0.5f);
                break;
        }
        

        //移動を仕切る
        rbody.velocity = new Vector2(moveSpeed, rbody.velocity.y);
    }

    /*左ボタンが押されたら挙動*/
    public void PushLeftButton()
    { 
        //入力した方向によってスプライトを取るために
        current_sprite = MOVE_DIR.LEFT;

        //新たにスプライトを取るのではなくrightのスプライトを使う

        //左移動のスプライトに変える
        gameObject.GetComponent<SpriteRenderer>().sprite = MoveRight;

        //左移動させる
        moveDirection = MOVE_DIR.LEFT;
    }

    /*右ボタンが押されたら挙動*/
    public void PushRightButton()
    {
       
        // current_sprite records the last direction pressed, and ResetFace reads it to choose the
        // sprite to restore.
        current_sprite = MOVE_DIR.RIGHT;
        
        
        //右移動のスプライトに変える
        gameObject.GetComponent<SpriteRenderer>().sprite = MoveRight;

        //右移動させる
        moveDirection = MOVE_DIR.RIGHT;

    }

    /*キャッチボタンが押されたら挙動*/
    public void PushCatchButton()
    {
        //キャッチしている状態にする
        isCatching = true;

        //キャッチのスプライトに変える
        gameObject.GetComponent<SpriteRenderer>().sprite = CatchFace02;

        //スカサカの方にも声かけ
        gameManager.GetComponent<GameManager_P03>().SukaCatch();
    }

    /*ボタンをリリースした時挙動*/
    public void ReleaseMoveButton()
    {
        //移動を停止させる
        moveDirection = MOVE_DIR.STOP;

        
        //スプライトの変更
        gameObject.GetComponent<SpriteRenderer>().sprite = MoveRight;

        //キャッチしていたらキャッチを停止させる
        if (isCatching)
        {
            // Once the flag is cleared, OnTriggerStay2D cannot accept a catch until
            // PushCatchButton sets it again.
            isCatching = false;
        }
    }

    //体の当たり判定を取る
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Eggs open the timed catch window handled in OnTriggerStay2D. Apples are settled at once:
        // the pan shows HitFace, tells the manager to take a life, and deletes the apple.
        Debug.Log("当たった");
        // Setting isSuccess to false and CatchLimit to 0 starts a fresh catch window for this egg.
        if (col.gameObject.tag == "Egg")
        {
            //キャッチ失敗とする
            isSuccess = false;

            //カウントリセット
            CatchLimit = 0;
        }  
        else if (col.gameObject.tag == "Apple")
        {
            //リンゴに当たった
           gameObject.GetComponent<SpriteRenderer>().sprite = HitFace;
            //1秒後にリセットへ
            Invoke("ResetFace", 1);

            //マネージャーにあったりしましたを送る
            gameManager.GetComponent<GameManager_P03>().HitApple();

            //ボールが消える
            col.gameObject.GetComponent<BallMoving>().Delete();
        }
}

    //タグが当たっている時
    private void OnTriggerStay2D(Collider2D col)
    {
        // Stay fires on each physics step while the egg overlaps, so the window is counted in
        // physics steps, not seconds.
        if (col.gameObject.tag == "Egg")
        {
            //5フレーム間
            CatchLimit += 1;

            //フレーム数を確認
            Debug.Log("卵 当たり中:" + CatchLimit);

            // For example, if the catch is held on any of stay calls 1 to 5, the egg is caught; if
            // no catch has happened by call 6, the egg is a miss.
            if (CatchLimit <= 5)
            {
                //キャッチボタンが押されている状態かつ今の状態がキャッチ失敗にしかなれないようにする
            
                if (isCatching && !isSuccess)
                {
                    //変数の変更をする
                    isSuccess = true;
                    Debug.Log("キャッチ成功");
        
                     //キャッチ成功のスプライトに変更
                    gameObject.GetComponent<SpriteRenderer>().sprite = CatchFace;

                    //1秒後にリセットへ
                    Invoke("ResetFace", 1);
                
                    // isSuccess is already true, so further stay calls inside the window cannot
                    // score this egg again before it is removed.
                    gameManager.GetComponent<GameManager_P03>().CatchBall();

                    //Deleteメソッドを呼び出す
                    col.gameObject.GetComponent<BallMoving>().Delete();
                }
            }
            else
            {
                    //キャッチ失敗なら
                    Debug.Log("キャッチ失敗");
                    //キャッチ失敗のスプライトに変更
                    gameObject.GetComponent<SpriteRenderer>().sprite = FailFace;
                     //1秒後にリセットへ
                     Invoke("ResetFace", 1);
                    //当たらなかったように
                    isSuccess = false;

                    // A miss costs a point through FailBall, which keeps the score at zero or
                    // above.
                    gameManager.GetComponent<GameManager_P03>().FailBall();

                    //Deleteメソッドを呼び出す
                    col.gameObject.GetComponent<BallMoving>().Delete();     
            }
        }
    }
    //反射神経用に1秒後にスプライトを戻す矢つ
    //元のスプライトに戻す
    public void ResetFace() 
    {
       //現在のスプライトが左だったか
       if (current_sprite == MOVE_DIR.LEFT) 
       {
          //左のスプライトを持ってくる
          gameObject.GetComponent<SpriteRenderer>().sprite = MoveLeft;
       }
       //現在のスプライトが右だったか
       else if (current_sprite == MOVE_DIR.RIGHT) 
       {
         //右のスプライトを持ってくる
         gameObject.GetComponent<SpriteRenderer>().sprite = MoveRight;
       }
    } 
}
