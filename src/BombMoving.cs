/*
 * Moves a spawned object straight down one of three x lanes with a DOTween path, then destroys it.
 * The spawner must call setFallType, setFast and setChallengeMode before Start runs. Start reads
 * all three once to choose the start point and the fall duration.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// Don't Failモード用のプレハブ
public class BombMoving : MonoBehaviour {

	private Rigidbody2D rbody;

	int falltype;

	bool FastMode = false;
	bool isChallengeMode = false;

	// Use this for initialization
	void Start () {
		rbody = GetComponent<Rigidbody2D> ();
        // Fall time in seconds from the two flags: normal 5, fast 3.5, challenge 4, challenge and
        // fast 2.5. The drop from y 5 to y -6 is 11 units, so at 5 s the object moves 2.2 units
        // per second.
        float upTime = 0;

        if (!isChallengeMode)
        {
            if (FastMode)
            {
                upTime = 3.5f;
            }
            else
            {
                upTime = 5f;
            }
        }
        else {
            if (FastMode)
            {
                upTime = 2.5f;
            }
            else
            {
                upTime = 4f;
            }
        }

        // A falltype other than 0, 1 or 2 starts no tween, so the object stays where it was
        // spawned and FinishMoving never runs.
        switch (falltype) {
			case 0:
				this.gameObject.transform.localPosition = new Vector3(0f, 5f, 0);
				Vector3[] paths = { new Vector3(0f, -6f, 0) };
				transform.DOLocalPath(paths, upTime, PathType.Linear)
					.SetEase(Ease.Linear) // リニア
					.OnComplete(() => FinishMoving());
				break;

			case 1:
				this.gameObject.transform.localPosition = new Vector3(-1.09f, 5f, 0);
				Vector3[] paths1 = { new Vector3(-1.09f, -6f, 0) };
				transform.DOLocalPath(paths1, upTime, PathType.Linear)
					.SetEase(Ease.Linear) // リニア
					.OnComplete(() => FinishMoving());
				break;

			case 2:
				this.gameObject.transform.localPosition = new Vector3(-1.7f, 5f, 0);
				Vector3[] paths2 = { new Vector3(-1.7f, -6f, 0) };
				transform.DOLocalPath(paths2, upTime, PathType.Linear)
					.SetEase(Ease.Linear) // リニア
					.OnComplete(() => FinishMoving());
				break;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	void FinishMoving() {
		// The object stays for one more second at the bottom of the path before it is removed.
		Destroy (this.gameObject, 1f);
	}

	public void setFallType(int type) {
		falltype = type;
	}

	public void setFast(bool isFast)
	{
		FastMode = isFast;
	}

	public void setChallengeMode(bool isChallenge) {
		isChallengeMode = isChallenge;
	}

	// 消える時に処理
	public void Delete() {
		// rbody is assigned only in Start, so Delete needs Start to have run first.
		rbody.velocity = new Vector2(0, 0);
        BoxCollider2D coll = GetComponent<BoxCollider2D>();
		Destroy(coll);
		Destroy (this.gameObject);
	}
}
