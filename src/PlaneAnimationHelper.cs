/*
 * Sets the InBetween trigger on the assigned plane Animator when called.
 */
using UnityEngine;

public class PlaneAnimationHelper : MonoBehaviour {

    [SerializeField]
    private Animator _inBetweenPlaneAnimator;

    public void TriggerInBetween() {
        _inBetweenPlaneAnimator.SetTrigger("InBetween");
    }
}
