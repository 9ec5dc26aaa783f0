using UnityEngine;

/// <summary>
/// On the main camera, added after CameraControl: shakes the camera in proportion to the speed
/// of a hit, settling over shakeTime.
/// </summary>
public class CameraShaker : MonoBehaviour
{
    /// <summary>
    /// Shake amplitude in metres per km/h.
    /// </summary>
    public float amountPerKmh = 0.004f;
    public float shakeTime = 0.5f;

    float _amount;
    float _decay;
    Vector3 _offset;
    Vector3 _shakenPos;

    public void CrashWithSpeed(float kmh)
    {
        _amount = kmh * amountPerKmh;
        _decay = _amount / shakeTime;
    }

    void LateUpdate()
    {
        if (_amount <= 0 && _offset == Vector3.zero)
        {
            return;
        }
        Vector3 pos = transform.position;
        // Left where the last shake put it: take that shake off before the next one.
        if (pos == _shakenPos)
        {
            pos -= _offset;
        }
        _amount = Mathf.MoveTowards(_amount, 0, _decay * Time.deltaTime);
        _offset = new Vector3(Random.Range(-_amount, _amount), Random.Range(-_amount, _amount), 0);
        transform.position = pos + _offset;
        _shakenPos = transform.position;
    }
}
