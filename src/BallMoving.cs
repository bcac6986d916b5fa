/*
 * Moves a spawned ball up the screen from one of five lanes and destroys it when its run ends.
 * Start picks the lane and, when the fall type given through setFallType equals CATCH, may start a
 * DOTween path instead of the straight climb. isTween tells FixedUpdate which of the two movements
 * owns the position, and both routes end in FinishMoving. Start reads falltype, so setFallType
 * must be called before Start runs, for example right after instantiation; otherwise falltype
 * stays 0 and the ball climbs straight.
 */
using UnityEngine;
using DG.Tweening;

public class BallMoving : MonoBehaviour
{
    /// <summary>Fall types sent by setFallType; CATCH (2) may take a zigzag path.</summary>
    public enum FALL_TYPE
    {
        FALL_DOWN = 1,
        CATCH = 2,
    }

    private int falltype;
    private float currentPosition;
    private bool isTween;
    
    // Start is called before the first frame update
    void Start()
    {
        // Starts below the screen; FixedUpdate raises this value and writes it into the y
        // coordinate.
        currentPosition = -5.44f;
        // Random.Range with int arguments excludes the upper bound, so rand is 0 to 4, which
        // selects one of five x lanes from -1.58 to 1.58.
        int rand = Random.Range(0,5);
        if(rand == 0)
        {
            this.gameObject.transform.localPosition = new Vector3(-1.58f,currentPosition,0);
        }else if(rand == 1)
        {
            this.gameObject.transform.localPosition = new Vector3(-0.8f,currentPosition,0);
        }else if(rand == 2)
        {
            this.gameObject.transform.localPosition = new Vector3(0f,currentPosition,0);
        }else if(rand == 3)
        {
            this.gameObject.transform.localPosition = new Vector3(0.8f,currentPosition,0);
        }else
        {
            this.gameObject.transform.localPosition = new Vector3(1.58f,currentPosition,0);
        }

        if(falltype == (int)FALL_TYPE.CATCH)
        {
            // rand2 is also 0 to 4. Values 0 and 1 (two in five) keep the straight climb, and each
            // of the other three starts a different path.
            int rand2 = Random.Range(0,5);
            if(rand2 == 0)
            {
                isTween = false;
            }else if(rand2 == 1)
            {
                isTween = false;
            }else if(rand2 == 2)
            {
                isTween = true;
                Vector3[] path = new Vector3[]{
                    new Vector3(-1.58f, 0, 0),
                    new Vector3(1.58f, 6, 0)};

                // DOLocalPath runs from the current local position through the waypoints in 3
                // seconds along a curved CatmullRom line, and at the end FinishMoving schedules
                // the destroy.
                transform.DOLocalPath(path, 3, PathType.CatmullRom, PathMode.Full3D, 10)
                    .SetEase(Ease.Linear)
                    .OnComplete(FinishMoving);
            }else if(rand2 == 3)
            {
                isTween = true;
                Vector3[] path = new Vector3[]{
                    new Vector3(1.58f, 0, 0),
                    new Vector3(-1.58f, 3, 0),
                    new Vector3(1.58f, 6, 0)};

                transform.DOLocalPath(path, 3.5f, PathType.CatmullRom, PathMode.Full3D, 10)
                    .SetEase(Ease.Linear)
                    .OnComplete(FinishMoving);
            }else
            {
                // -1.58f -	0.8f -	0 -	0.8f	-1.58f
                isTween = true;
                Vector3[] path = new Vector3[]{
                    new Vector3(1.58f, 0, 0),
                    new Vector3(-1.58f, 1, 0),
                    new Vector3(1.58f, 2, 0),
                    new Vector3(-1.58f, 3, 0),
                    new Vector3(1.58f, 4, 0),
                    new Vector3(-1.58f, 5, 0),
                    new Vector3(1.58f, 6, 0)};

                // Seven waypoints that alternate between the outer lanes give a zigzag of straight
                // segments over 4 seconds.
                transform.DOLocalPath(path, 4, PathType.Linear, PathMode.Full3D, 10)
                    .SetEase(Ease.Linear)
                    .OnComplete(FinishMoving);
            }
        }else
        {
            isTween = false;
        }
        
        
        return;
    }

    void FixedUpdate()
    {
        // Only the straight climb is driven here, so it does not fight a running tween. Each
        // physics step adds 0.09, so going from -5.44 to above 5.44 takes about 121 steps.
        if(!isTween){
            currentPosition += 0.09f;
            this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x,currentPosition,0);
            if(currentPosition > 5.44f)
            {
                FinishMoving();
            }
        }
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FinishMoving()
    {
        // The ball is removed one second later, not at once.
        Destroy(this.gameObject,1);
    }

    public void setFallType(int type)
    {
        falltype = type;
    }

    public void Delete()
    {
        // Unlike FinishMoving, the collider and the object are destroyed without delay.
        CircleCollider2D col = GetComponent<CircleCollider2D>();
        Destroy(col);
        Destroy(this.gameObject);
    }
}
