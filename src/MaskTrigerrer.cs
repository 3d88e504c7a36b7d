/*
 * Sets the Hide trigger on the assigned mask Animator when called.
 */
using UnityEngine;

public class MaskTrigerrer : MonoBehaviour {

    [SerializeField]
    private Animator _maskAnimator;

    public void HideMask () {
        _maskAnimator.SetTrigger("Hide");
    }
}
