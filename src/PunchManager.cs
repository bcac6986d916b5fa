/*
 * Routes trigger hits by tag: for an entering Nori, Come or Bomb object, it passes the object's
 * world position to GameManager_G02 (score, spawn boost or lost life), then has that item's own
 * script delete it.
 */
using UnityEngine;

public class PunchManager : MonoBehaviour {
	public GameObject gameManager;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D col){
		if(col.gameObject.tag == "Nori")
		{
			gameManager.GetComponent<GameManager_G02>().GetNori(col.gameObject.GetComponent<Transform>().position);
			col.gameObject.GetComponent<NoriMoving>().Delete();
		}
		else if(col.gameObject.tag == "Come")
		{

			gameManager.GetComponent<GameManager_G02>().GetCome(col.gameObject.GetComponent<Transform>().position);
			col.gameObject.GetComponent<ComeMoving>().Delete();
		}
		else if(col.gameObject.tag == "Bomb")
		{
			gameManager.GetComponent<GameManager_G02>().HitBomb(col.gameObject.GetComponent<Transform>().position);
			col.gameObject.GetComponent<BombMoving>().Delete();
		}
	}
}
