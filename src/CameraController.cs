using UnityEngine;

public class CameraController : MonoBehaviour 
{
	/// <summary>
	/// Static, and set only on entry; nothing shown clears it.
	/// </summary>
	public static bool isCollision;

	private void OnTriggerStay2D(Collider2D collision)
	{
		// Kinematic bodies are skipped, so only physics-driven pieces count as touching.
		if (!collision.GetComponent<Rigidbody2D>().isKinematic)
		{
			isCollision = true;
			Debug.Log("Stay:"+isCollision);
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
	}
}
