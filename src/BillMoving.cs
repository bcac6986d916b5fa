/*
 * Slides an obstacle leftward a fixed step each physics tick and destroys it after it passes the
 * left edge. Start picks its height: objects tagged "B01" get one of three lanes, and all others
 * get a single height. GameManager_G04.CheckOver reads the isHit, isOK and isRide flags to score
 * the object.
 */
using UnityEngine;

public class BillMoving : MonoBehaviour
{
    private Rigidbody2D rbody;

    private float currentPosition;

    public bool isHit;
    public bool isOK;
    

     public bool isRide;
    // Start is called before the first frame update
    void Start()
    {
        rbody = GetComponent<Rigidbody2D>();

        //B01
        if (gameObject.tag == "B01")
        {
            // With Y frozen, a B01 object keeps its chosen lane height even though its body is
            // dynamic.
            rbody.constraints = RigidbodyConstraints2D.FreezePositionY;
            rbody.isKinematic = false;
            int r = Random.Range(0, 3);

            if (r == 0)
            {
                gameObject.transform.localPosition = new Vector3(3.34f, 1.5f, 0);
            }
            else if(r == 1)
            {
                gameObject.transform.localPosition = new Vector3(3.34f, 0.71f, 0);

            }
            else
            {
                gameObject.transform.localPosition = new Vector3(3.34f, 2.5f, 0);
            }

        }
        else
        {
            gameObject.transform.localPosition = new Vector3(3.34f, 1.2f, 0);
        }
        // The object starts at x 3.34 and loses 0.025 per tick, so it passes -3.34 after 268 ticks
        // (6.68 / 0.025 = 267.2).
        currentPosition = 3.34f;

    }

    private void FixedUpdate()
    {
        currentPosition -= 0.025f;
        gameObject.transform.localPosition = new Vector3(currentPosition, gameObject.transform.localPosition.y, 0);

        //画面外に出たら消去
        if (currentPosition < -3.34f)
        {
            // This call repeats on every tick during the one-second delay before the object is
            // destroyed.
            FinishMoving();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    void FinishMoving()
    {
        Destroy(gameObject, 1.0f);
    }

    //判定

    void OnTriggerEnter2D(Collider2D col)
    {
        // Touching any object tagged B01 removes that other object at once, through its own
        // Delete.
        if (col.gameObject.tag == "B01")
        {
                col.GetComponent<BillMoving>().Delete();
        }
    }




    public void Delete()
    {
        rbody.velocity = new Vector2(0, 0);
        BoxCollider2D _boxCollider = GetComponent<BoxCollider2D>();
        Destroy(_boxCollider);
        Destroy(gameObject);

    }
}
