using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GoalMoving : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Moves linearly to local (0, 1.68) over 5 s, measured from wherever the object currently
	/// sits.
	/// </summary>
	public void Move () {
		Vector3[] paths = { new Vector3(0f, 1.68f, 0f) };
		transform.DOLocalPath(paths, 5f, PathType.Linear)
			.SetEase(Ease.Linear); // リニア
	}

	// Update is called once per frame
	void Update () {
	}
}
