/*
 * Slides a spawned float from the right edge to the left along one of five random rows. The float
 * is destroyed a second after it passes the left limit, while Delete removes it at once instead.
 */
using UnityEngine;

public class FloatMoving : MonoBehaviour
{
    private int falltype;
    private float currentXPosition;

    // Start is called before the first frame update
    void Start()
    {
        currentXPosition = 3.76f;
        // rand is 0 to 4, so every case is covered and one of the five rows is always chosen.
        int rand = Random.Range(0,5);
        if(rand == 0)
        {
            this.gameObject.transform.localPosition = new Vector3(currentXPosition,3.68f,0);
        }else if(rand == 1)
        {
            this.gameObject.transform.localPosition = new Vector3(currentXPosition,1.76f,0);
        }else if(rand == 2)
        {
            this.gameObject.transform.localPosition = new Vector3(currentXPosition,0,0);
        }else if(rand == 3)
        {
            this.gameObject.transform.localPosition = new Vector3(currentXPosition,-1.96f,0);
        }else if(rand == 4)
        {
            this.gameObject.transform.localPosition = new Vector3(currentXPosition,-4.04f,0);
        }
        return;
    }

    void FixedUpdate()
    {
        // The float moves 0.025 per physics step, so going from 3.76 to below -3.75 takes about
        // 301 steps.
        currentXPosition -= 0.025f;
        this.gameObject.transform.localPosition = new Vector3(currentXPosition,this.gameObject.transform.localPosition.y,0);
        if(currentXPosition < -3.75f)
        {
            FinishMoving();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FinishMoving()
    {
        Destroy(this.gameObject,1);
    }

    public void setFallType(int type)
    {
        falltype = type;
    }

    public void Delete()
    {
        CircleCollider2D col = GetComponent<CircleCollider2D>();
        Destroy(col);
        Destroy(this.gameObject);
    }
}
