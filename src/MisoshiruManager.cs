/*
 * Drives the player character. Button handlers set a direction, and FixedUpdate turns it into
 * horizontal velocity and a mirrored sprite while swapping between two normal faces every half
 * second. Touching an Ocha-tagged object adds a point through GameManager_G05.GetOcha. Touching an
 * Okazu-tagged object shows the hit face for one second and costs a life through HitOkazu. Both
 * kinds of object are removed with OkazuMoving.Delete.
 */
using UnityEngine;

public class MisoshiruManager : MonoBehaviour
{

    Rigidbody2D rbody;
    private const float MOVE_SPEED = 3f;
    float moveSpeed;

    public enum MOVE_DIR
    {
        STOP, LEFT, RIGHT
    }

    public GameObject gameManager;

    public Sprite HitFace;
    public Sprite NomalFace01;
    public Sprite NomalFace02;

    bool isRun01 = false;
    bool isHitting = false;

    float runFaceTime;

    MOVE_DIR moveDirection = MOVE_DIR.STOP;

    void Start()
    {
        rbody = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
    }

    //一定間隔で呼ばれるアップデート。主に物理エンジン。今回はRigidBody2Dのアニメーーション
    private void FixedUpdate()
    {
        switch (moveDirection)
        {
            case MOVE_DIR.STOP:
                moveSpeed = 0;
                break;
            case MOVE_DIR.LEFT:
                moveSpeed = -MOVE_SPEED;
                // A negative x scale mirrors the sprite to face left; both directions keep the 0.5
                // size.
                transform.localScale = new Vector2(-0.5f, 0.5f);
                break;
            case MOVE_DIR.RIGHT:
                moveSpeed = MOVE_SPEED;
                transform.localScale = new Vector2(0.5f, 0.5f);
                break;
        }

        // Only x is replaced; the current y velocity is carried over unchanged.
        rbody.velocity = new Vector2(moveSpeed, rbody.velocity.y);

        if (!isHitting)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this timer counts
            // physics time.
            runFaceTime += (Time.deltaTime);
            if (runFaceTime > 0.5f)
            {
                runFaceTime = 0f;
                if (isRun01)
                {
                    //2周目いく
                    isRun01 = false;
                    this.gameObject.GetComponent<SpriteRenderer>().sprite = NomalFace02;
                }
                else
                {
                    isRun01 = true;
                    this.gameObject.GetComponent<SpriteRenderer>().sprite = NomalFace01;
                }
            }
        }
    }



    // 左ボタン押下
    public void PushLeftButton()
    {
        moveDirection = MOVE_DIR.LEFT;
    }

    // 右ボタン押下
    public void PushRightButton()
    {
        moveDirection = MOVE_DIR.RIGHT;
    }

    // ボタン離した
    public void ReleaseMoveButton()
    {
        moveDirection = MOVE_DIR.STOP;
    }

    // あたり判定
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Ocha")
        {
            // スコアを1増やす
            gameManager.GetComponent<GameManager_G05>().GetOcha();
            col.gameObject.GetComponent<OkazuMoving>().Delete();
            // This zeroes the velocity for the current step only; the next FixedUpdate sets x from
            // moveDirection again.
            rbody.velocity = Vector2.zero;
        }
        else if (col.gameObject.tag == "Okazu")
        {
            // Hpを1減らす
            this.gameObject.GetComponent<SpriteRenderer>().sprite = HitFace;
            isHitting = true;
            Invoke("ResetFace", 1f);
            gameManager.GetComponent<GameManager_G05>().HitOkazu();
            col.gameObject.GetComponent<OkazuMoving>().Delete();
            rbody.velocity = Vector2.zero;
        }

    }

    public void ResetFace()
    {
        isHitting = false;
        // Restarts on NomalFace01, so the next half-second swap shows NomalFace02.
        isRun01 = true;
        this.gameObject.GetComponent<SpriteRenderer>().sprite = NomalFace01;
    }
}
