/*
 * Drives one corn piece. While the corn is active in play and not yet collected, it drifts in
 * short random diagonal moves and is held inside a box, and trigger callbacks record whether it
 * rests on the spoon. The public flags are set and read from outside: Finger sets isTouch, and the
 * game manager reads isRidding to decide what a scoop carries.
 */
using UnityEngine;
using System;

public class Corn : MonoBehaviour
{
    public bool isRidding;//スプーンにコーンが乗っているかどうか
    public bool isGet;//スプーンがコーンを取っているかどうか
    public bool isInit;//コーン同士が衝突するのを防ぐ
    public bool isTouch;//指に触れた
    public int movetype;
    /// <summary>
    /// Starts at zero, so the first physics step already picks a movement.
    /// </summary>
    private float timeleft; // 残り時間
    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


    void FixedUpdate()
    {
        if(isInit){
            if(!isGet){
                timeleft -= Time.deltaTime;
                if (timeleft <= 0.0f) {
                    timeleft = 1.0f;
                    // movetype is 0 to 11 and only 0 to 3 move the corn. Each one-second slot
                    // therefore has a one-in-three chance of a diagonal drift of 0.01 per step;
                    // otherwise the corn stays still.
                    movetype = UnityEngine.Random.Range(0,12);
                }

                if(movetype == 0){
                    this.gameObject.transform.Translate(0.01f,0.01f,0);
                }else if(movetype == 1){
                    this.gameObject.transform.Translate(-0.01f,-0.01f,0);
                }else if(movetype == 2){
                    this.gameObject.transform.Translate(-0.01f,0.01f,0);
                }else if(movetype == 3){
                    this.gameObject.transform.Translate(0.01f,-0.01f,0);
                }

                // The else-if chain corrects only the first bound it finds outside in a step. A
                // corn past two bounds is pulled back over the following steps.
                if(this.gameObject.transform.position.y > 0.69f){
                    this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x,0.69f,0);
                }else if(this.gameObject.transform.position.y < -1.92f){
                    this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x, -1.92f,0);
                }else if(this.gameObject.transform.position.x < -2.3f){
                    this.gameObject.transform.position = new Vector3(-2.3f,this.gameObject.transform.position.y,0);
                }else if(this.gameObject.transform.position.x > 2.3){
                    this.gameObject.transform.position = new Vector3(2.3f,this.gameObject.transform.position.y,0);
                }
                
            }  
        }
        
    }

    /// <summary>
    /// Runs every physics step while overlapping. Touching any object that is not tagged Spoon
    /// clears the flag.
    /// </summary>
    void OnTriggerStay2D(Collider2D col)
    {
        //当たったのがスプーンだったら
        if (col.gameObject.tag == "Spoon")
        {
            isRidding = true;
        }
        else
        {
            isRidding = false;
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        // Leaving any collider clears the flag. A corn that is still on the spoon gets the flag
        // again from the next OnTriggerStay2D.
        isRidding = false;
    }


    
}
