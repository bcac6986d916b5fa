/*
 * Moves a spawned item down one of six fixed zigzag paths with DOTween, then destroys it. The
 * spawner calls setChallengeMode, setFast and setFallType through SendMessage right after
 * Instantiate. Because Start is deferred until the next frame, those values are already set when
 * Start reads them to choose the duration and path. PunchManager calls Delete to remove the item
 * immediately on a hit.
 */
using UnityEngine;
using DG;
using DG.Tweening;

public class NoriMoving : MonoBehaviour {

	int falltype;
	Rigidbody2D rbody;

	bool FastMode;
	bool isChallengeMode;
	
	void Start () {
	 	rbody = GetComponent<Rigidbody2D>();
		// DOLocalPath takes this value as a duration in seconds, so a lower number moves faster:
		// 10 normal, 8 fast, 9 challenge, 7 challenge and fast.
		float Speed = 0;
		if(!isChallengeMode)
		{
			if(FastMode){
				Speed = 8;
			}
			else{
				Speed = 10;
			}
		}
		else
		{
			if(FastMode){
				Speed = 7;
			}
			else{
				Speed = 9;
			}
		}
		
		// Each path alternates between two x values among 0, -1.09 and -1.7, dropping one unit per
		// point from the start at y 5 down to -6. A falltype outside 0–5 matches no case, so no
		// tween starts and the item stays at its spawn position.
		switch(falltype)
		{
			case 0:
				gameObject.transform.localPosition = new Vector3(-1.7f,5f,0f);
				Vector3[] path0 = new Vector3[]{
					new Vector3(-1.7f,4f,0f),
					new Vector3(0f,3f,0f),
					new Vector3(-1.7f,2f,0f),
					new Vector3(0f,1f,0f),
					new Vector3(-1.7f,0f,0f),
					new Vector3(-0f,-1f,0f),
					new Vector3(-1.7f,-2f,0f),
					new Vector3(0f,-3f,0f),
					new Vector3(-1.7f,-4f,0f),
					new Vector3(0f,-5f,0f),
					new Vector3(-1.7f,-6f,0f)
				};
				// CatmullRom curves smoothly through every point, and the Linear ease keeps a
				// constant pace along the whole path. FinishMoving runs when the path ends.
				transform.DOLocalPath(path0,Speed,PathType.CatmullRom,PathMode.Full3D).SetEase(Ease.Linear).OnComplete(FinishMoving);
				break;

			case 1:
				gameObject.transform.localPosition = new Vector3(0f,5f,0f);
				Vector3[] path1 = new Vector3[]{
					new Vector3(-1.09f,4f,0f),
					new Vector3(0f,3f,0f),
					new Vector3(-1.09f,2f,0f),
					new Vector3(0f,1f,0f),
					new Vector3(-1.09f,0f,0f),
					new Vector3(0f,-1f,0f),
					new Vector3(-1.09f,-2f,0f),
					new Vector3(0f,-3f,0f),
					new Vector3(-1.09f,-4f,0f),
					new Vector3(0f,-5f,0f),
					new Vector3(-1.09f,-6f,0f)
				};
				transform.DOLocalPath(path1,Speed,PathType.CatmullRom,PathMode.Full3D).SetEase(Ease.Linear).OnComplete(FinishMoving);
				break;

			case 2:
				gameObject.transform.localPosition = new Vector3(-1.09f,5f,0f);
				Vector3[] path2 = new Vector3[]{
					new Vector3(0f,4f,0f),
					new Vector3(-1.09f,3f,0f),
					new Vector3(0f,2f,0f),
					new Vector3(-1.09f,1f,0f),
					new Vector3(0f,0f,0f),
					new Vector3(-1.09f,-1f,0f),
					new Vector3(0f,-2f,0f),
					new Vector3(-1.09f,-3f,0f),
					new Vector3(0f,-4f,0f),
					new Vector3(-1.09f,-5f,0f),
					new Vector3(0f,-6f,0f)
				};
				transform.DOLocalPath(path2,Speed,PathType.CatmullRom,PathMode.Full3D).SetEase(Ease.Linear).OnComplete(FinishMoving);
				break;

			case 3: 
				gameObject.transform.localPosition = new Vector3(-1.09f,5f,0f);
				Vector3[] path3 = new Vector3[]{
					new Vector3(-1.7f,4f,0f),
					new Vector3(-1.09f,3f,0f),
					new Vector3(-1.7f,2f,0f),
					new Vector3(-1.09f,1f,0f),
					new Vector3(-1.7f,0f,0f),
					new Vector3(-1.09f,-1f,0f),
					new Vector3(-1.7f,-2f,0f),
					new Vector3(-1.09f,-3f,0f),
					new Vector3(-1.7f,-4f,0f),
					new Vector3(-1.09f,-5f,0f),
					new Vector3(-1.7f,-6f,0f)
				};
				transform.DOLocalPath(path3,Speed,PathType.CatmullRom,PathMode.Full3D).SetEase(Ease.Linear).OnComplete(FinishMoving);
				break;

			case 4:
				gameObject.transform.localPosition = new Vector3(-1.7f,5f,0f);
				Vector3[] path4 = new Vector3[]{
					new Vector3(0f,4f,0f),
					new Vector3(-1.7f,3f,0f),
					new Vector3(0f,2f,0f),
					new Vector3(-1.7f,1f,0f),
					new Vector3(0f,0f,0f),
					new Vector3(-1.7f,-1f,0f),
					new Vector3(0f,-2f,0f),
					new Vector3(-1.7f,-3f,0f),
					new Vector3(0f,-4f,0f),
					new Vector3(-1.7f,-5f,0f),
					new Vector3(0f,-6f,0f)
				};
				transform.DOLocalPath(path4,Speed,PathType.CatmullRom,PathMode.Full3D).SetEase(Ease.Linear).OnComplete(FinishMoving);
				break;

			case 5:
				gameObject.transform.localPosition = new Vector3(-1.7f,5f,0f);
				Vector3[] path5 = new Vector3[]{
					new Vector3(-1.09f,4f,0f),
					new Vector3(-1.7f,3f,0f),
					new Vector3(-1.09f,2f,0f),
					new Vector3(-1.7f,1f,0f),
					new Vector3(-1.09f,0f,0f),
					new Vector3(-1.7f,-1f,0f),
					new Vector3(-1.09f,-2f,0f),
					new Vector3(-1.7f,-3f,0f),
					new Vector3(-1.09f,-4f,0f),
					new Vector3(-1.7f,-5f,0f),
					new Vector3(-1.09f,-6f,0f)
				};
				transform.DOLocalPath(path5,Speed,PathType.CatmullRom,PathMode.Full3D).SetEase(Ease.Linear).OnComplete(FinishMoving);
				break;
		}
	}
	/// <summary>
	/// GameManager_G02 calls this with true when 30 or fewer seconds remain; it switches FastMode
	/// on.
	/// </summary>
	public void setFast(bool isFast)
	{
		FastMode = true;
	}

	public void setChallengeMode(bool isChallenge)
	{
		isChallengeMode = true;
	}

	public void setFallType(int type)
	{
		falltype    = type;
	}

	void FinishMoving()
	{
		// The item lingers for one second after reaching the path's end before it is destroyed.
		Destroy(gameObject,1f);
	}

	/// <summary>
	/// Called on a hit: velocity is zeroed and the collider and object are destroyed without
	/// FinishMoving's one-second delay.
	/// </summary>
	public void Delete(){
		rbody.velocity = new Vector2(0,0);
		BoxCollider2D col = GetComponent<BoxCollider2D>();
		Destroy(col);
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
