using UnityEngine;

/// <summary>
/// Reports each frame whether a stacked piece is moving, settled or has fallen off.
/// </summary>
public class BalanceObject : MonoBehaviour {
	public enum STATUS
	{
		MOVE, //移動中
		STOP, //停止中
		OUT   //場外
	}

	private Rigidbody2D rigid;
	public STATUS status;

	// Use this for initialization
	void Start () {
		rigid = GetComponent<Rigidbody2D>();
		status = STATUS.MOVE;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Falling below y -5 counts as out, whatever the speed.
		if (gameObject.transform.position.y < -5.0f)
		{
			status = STATUS.OUT;
		}
		else if (rigid.velocity.magnitude > 0.01f)
		{
			status = STATUS.MOVE;
		}
		else
		{
			status = STATUS.STOP;
		}
	}
}
