using UnityEngine;

/// <summary>
/// On the main camera: follows viewTrans; after a crash it backs away and stops following until
/// Reset.
/// </summary>
public class CameraControl : MonoBehaviour
{
    public Transform viewTrans;
    /// <summary>
    /// Where Push moves the camera, relative to where it was.
    /// </summary>
    public Vector3 pushOffset = new Vector3(0, 3, -8);
    public float pushSpeed = 2f;

    bool _follow = true;
    Vector3 _pushTarget;

    void LateUpdate()
    {
        if (_follow)
        {
            if (viewTrans != null)
            {
                transform.position = viewTrans.position;
                transform.rotation = viewTrans.rotation;
            }
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, _pushTarget, pushSpeed * Time.deltaTime);
        }
    }

    public void Push()
    {
        _follow = false;
        _pushTarget = transform.position + pushOffset;
    }

    public void Reset()
    {
        _follow = true;
    }
}
