/*
 * Places the object in one of five random x lanes at y -5.44. Each physics step moves it up by a
 * fixed amount. Once it passes y 5.44, it is destroyed after a one-second delay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OkazuMoving : MonoBehaviour {

	int falltype;

	float currentPosition;

	// Use this for initialization
	void Start () {
		currentPosition = -5.44f;
		// Random.Range(0, 5) yields 0 to 4, one value per lane x position.
		int rand = Random.Range(0, 5);
		if (rand == 0) {
			this.gameObject.transform.localPosition = new Vector3(-2.58f, currentPosition, 0);
		}
		else if (rand == 1) {
			this.gameObject.transform.localPosition = new Vector3(-1.41f, currentPosition, 0);	
		}
		else if (rand == 2) {
			this.gameObject.transform.localPosition = new Vector3(0f, currentPosition, 0);
		}
		else if (rand == 3)
		{
			this.gameObject.transform.localPosition = new Vector3(1.36f, currentPosition, 0);
		}
        else if (rand == 4)
        {
            this.gameObject.transform.localPosition = new Vector3(2.42f, currentPosition, 0);
        }

    }

    private void FixedUpdate()
    {
        // Climbing 10.88 units at 0.025 per step takes 436 steps, about 8.7 s at a 0.02 s fixed
        // step.
        currentPosition = currentPosition + 0.025f;
        this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, currentPosition, 0);
        // During the one-second delay the object keeps rising, and FinishMoving is called again on
        // every step.
        if (currentPosition > 5.44f) {
            FinishMoving();
        }
    }

    // Update is called once per frame
    void Update () {
	}

	void FinishMoving() {
		Destroy (this.gameObject, 1f);
	}

	public void setFallType(int type) {
		falltype = type;
	}

	// 消える時に処理
	public void Delete() {
        CircleCollider2D coll = GetComponent<CircleCollider2D>();
		Destroy(coll);
		Destroy (this.gameObject);
	}

	void OnTriggerEnter2D(Collider2D col)
    {
        // An Ocha-tagged object that overlaps this one is removed through its own Delete.
        if (col.gameObject.tag == "Ocha") {
            col.GetComponent<OkazuMoving>().Delete();
        }
    }

}
