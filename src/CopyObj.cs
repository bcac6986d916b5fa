/*
 * Keeps the first instance's object alive across scene loads. A static flag makes later instances
 * do nothing.
 */
using UnityEngine;

public class CopyObj : MonoBehaviour
{
    public static bool isInit = false;

    private void Start()
    {
        if (!isInit)
        {
            DontDestroyOnLoad(this);
            isInit = true;
        }
    }

    private void Update()
    {
    }
}
