/*
 * Turns off an Animator every frame while disableAnimation is set, using the Animator on the same
 * GameObject when none is assigned.
 */
using UnityEngine;

public class DisableAnimator : MonoBehaviour
{
    public bool disableAnimation;
    public Animator anim;

    private void Start()
    {
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
    }

    private void Update()
    {
        if (disableAnimation)
        {
            DisableAnim();
        }
    }

    private void DisableAnim()
    {
        anim.enabled = false;
    }
}
