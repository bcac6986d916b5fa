/*
 * Drifts a card sprite around a bounded area and flips it with a two-stage Y rotation when tapped.
 * FixedUpdate rolls a new random diagonal direction about once a second and clamps the position
 * while isFinish is false. Tap starts the CardOpen coroutine, which turns the card edge-on, swaps
 * the sprite between face and back, turns it flat again and then toggles isOpen. isLoading blocks
 * a second flip while one runs, and Reset restores the back face.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CardMoving : MonoBehaviour
{

    public Sprite card_ura;
    public Sprite card_hazure;
    public Sprite card01;
    public Sprite card02;
    public Sprite card03;
    public Sprite card04;
    public Sprite card05;
    public Sprite card06;
    public Sprite card07;
    public Sprite card08;
    public Sprite card09;

    public bool isOpen = false;
    public bool isFinish = false;
    public bool isLoading = false;

    /// <summary>
    /// Chooses the face sprite in CardOpen: 1 to 9 pick card01 to card09, 99 picks card_hazure, and
    /// any other value leaves the current sprite in place.
    /// </summary>
    public int cardtype;

    /// <summary>
    /// Values 0 to 3 move the card diagonally on each fixed step, and 4 and 5 leave it still.
    /// </summary>
    public int movetype;
    /// <summary>
    /// Seconds until the next direction roll. It starts at 0, so the first FixedUpdate already
    /// rolls a new movetype and replaces the one chosen in Start.
    /// </summary>
    private float timeleft;

    // Use this for initialization
    void Start()
    {
        movetype = Random.Range(0, 4);
    }

    void FixedUpdate()
    {
        if (isFinish == false) {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so timeleft counts real
            // seconds and the direction changes about once per second.
            timeleft -= Time.deltaTime;

            if (timeleft <= 0.0)
            {
                timeleft = 1f;
                // Range(0, 6) yields 0 to 5, so about one roll in three keeps the card still for
                // the next second.
                movetype = Random.Range(0, 6);
            }

            if (movetype == 0)
            {
                // Translate moves in the card's own space by default. While a flip has the card
                // rotated around Y, the horizontal step is therefore mirrored or shrunk.
                gameObject.transform.Translate(0.01f, 0.01f, 0);
            }
            else if (movetype == 1)
            {
                gameObject.transform.Translate(-0.01f, -0.01f, 0);
            }
            else if (movetype == 2)
            {
                gameObject.transform.Translate(-0.01f, 0.01f, 0);
            }
            else if (movetype == 3)
            {
                gameObject.transform.Translate(0.01f, -0.01f, 0);
            }

            // Keeps the card within x -1.7..1.7 and y -3..3 and forces z to 0. The chain is
            // else-if, so x is clamped only on a step where y is already in range.
            if (gameObject.transform.position.y > 3f)
            {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, 3f, 0);
            }
            else if (gameObject.transform.position.y < -3.0f)
            {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, -3.0f, 0);
            }
            else if (gameObject.transform.position.x < -1.7f)
            {
                gameObject.transform.position = new Vector3(-1.7f, gameObject.transform.position.y, 0);
            }
            else if (gameObject.transform.position.x > 1.7f)
            {
                gameObject.transform.position = new Vector3(1.7f, gameObject.transform.position.y, 0);
            }
        }
    }

    void Update()
    {
    }

    public void Reset()
    {
        // Shows the back and marks the card closed and playable again. Rotation and isLoading are
        // left as they are.
        gameObject.GetComponent<SpriteRenderer>().sprite = card_ura;
        isOpen = false;
        isFinish = false;
    }

    public void Tap()
    {
        // isLoading stays true for the whole flip, so taps during a flip are ignored instead of
        // starting a second coroutine that would fight over the rotation.
        if (isFinish == false && isLoading == false)
        {
            StartCoroutine(CardOpen());
        }
    }

    public IEnumerator CardOpen()
    {
        // Y 180 and -180 are the same orientation, so the card starts from its back side and angle
        // can count upward toward 0.
        isLoading = true;

        //180度回転表示（裏面表示）
        transform.eulerAngles = new Vector3(0, 180f, 0);

        //回転角度
        float angle = -180;

        //回転スピード
        float Speed = 300;

        //-90度になるまで繰り返す
        while (angle < -90)
        {
            // At 300 degrees per second each 90-degree half turn takes about 0.3 s. At 60 frames
            // per second that is 5 degrees a frame, or 18 frames.
            angle += Speed * Time.deltaTime;
            transform.eulerAngles = new Vector3(0, angle, 0);
            yield return null;
        }

        // The sprite swaps while the card is edge-on near -90 degrees, so the change is not
        // visible.
        if (isOpen == false)
        {
            //表面を表示
            if (cardtype == 1)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = card01;
            }
            else if (cardtype == 2)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = card02;
            }
            else if (cardtype == 3)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = card03;
            }
            else if (cardtype == 4)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = card04;
            }
            else if (cardtype == 5)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = card05;
            }
            else if (cardtype == 6)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = card06;
            }
            else if (cardtype == 7)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = card07;
            }
            else if (cardtype == 8)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = card08;
            }
            else if (cardtype == 9)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = card09;
            }
            else if (cardtype == 99)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = card_hazure;
            }

        }
        else
        {
            //裏面を表示
            gameObject.GetComponent<SpriteRenderer>().sprite = card_ura;
        }


        //0度回転するまで繰り返す
        while (angle < 0)
        {
            angle += Speed * Time.deltaTime;
            transform.eulerAngles = new Vector3(0, angle, 0);
            yield return null;
        }


        //回転角度0度
        transform.eulerAngles = new Vector3(0, 0, 0);
        // The last frame of the turn can overshoot past 0, so the rotation has just been snapped
        // to exactly 0. isOpen changes only after the turn completes, so the sprite branch above
        // reads the state from before this flip.
        if (isOpen == false)
        {
            //表示フラグフラグ立つ
            isOpen = true;
        }
        else
        {
            //表示フラグフラグ下がる
            isOpen = false;
        }
        // Cleared last, so Tap accepts the next flip only once the card lies flat again.
        isLoading = false;
    }
}
