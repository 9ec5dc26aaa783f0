using UnityEngine;

/// <summary>
/// Sets triggers and bools on this object's Animator.
/// </summary>
public class AnimationTools : MonoBehaviour
{
    Animator _animator;

    // Fetched on first use: Trigger can come before Awake, on objects that start inactive.
    Animator animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    public void Trigger(string name)
    {
        animator.SetTrigger(name);
    }

    public void Trigger(string name, bool value)
    {
        animator.SetBool(name, value);
    }
}
