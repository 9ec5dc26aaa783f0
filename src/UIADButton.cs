/*
 * Adds frame time to _runtime and wraps it back to zero once it passes 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIADButton : MonoBehaviour
{
    public MultiImageButton button;
    private float _runtime = 0;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        _runtime += Time.deltaTime;
        if(_runtime > 3)
        {
            _runtime = 0;
        }
    }
}
