using UnityEngine;

/// <summary>
/// Has no state and does no work in Start or Update.
/// </summary>
public class ActiveHelper : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
