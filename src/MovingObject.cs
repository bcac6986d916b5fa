using UnityEngine;

/// <summary>
/// No behaviour yet, only an item id field set in the Inspector.
/// </summary>
public class MovingObject : MonoBehaviour {

    public int item_id;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
