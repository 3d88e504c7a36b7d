/*
 * Animated element that replaces activation with Animator triggers. The GameObject stays active,
 * and each call clears the opposite trigger so that a pending one cannot replay afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIElementAnimated : UIElement
{
    [SerializeField] private bool _noSound = false;
    [SerializeField] private float _soundDelay = 0.45f;
    private Animator _animator;

    protected override void OnAwake()
    {
        base.OnAwake();

        _animator = GetComponent<Animator>();
    }

    protected override void HideMethod()
    {
        // Without an Animator, or on an inactive object, nothing visual happens, though the base
        // class still updates the flag and raises the events.
        if (_animator != null && gameObject.activeInHierarchy)
        {
            _animator.ResetTrigger("Show");
            _animator.SetTrigger("Hide");
        }
    }

    protected override void ShowMethod()
    {
        if (_animator != null && gameObject.activeInHierarchy)
        {
            _animator.ResetTrigger("Hide");
            _animator.SetTrigger("Show");
            if (!_noSound)
            {
                AudioController.Play("Panel_Intro_Quick", transform.position, transform, 1f, _soundDelay);
            }
        }
    }
}
