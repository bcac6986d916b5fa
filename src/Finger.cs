using UnityEngine;

/// <summary>
/// Invisible pointer collider that follows the touch and marks the first kernel it enters.
/// </summary>
public class Finger : MonoBehaviour
{
    public bool isHaving;//指がコーンを選択しているかどうか
    public GameObject gameManager;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Ignored while isHaving is set, so a kernel touched while one is already held is not
        // selected.
        if(!isHaving){
            Debug.Log("当たった");
            if (col.gameObject.tag == "Corn")
            {
                col.gameObject.GetComponent<Corn>().isTouch = true;
                gameManager.GetComponent<GameManager_P05>().FingerHit();
            }
        }
    }

}
