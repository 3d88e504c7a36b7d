/*
 * Closable dialog that shows and hides by setting Animator triggers instead of toggling the
 * GameObject, with an optional delayed intro sound on show.
 */
using UnityEngine;

public class ClosableAnimatedDialog : ClosableDialog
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
        // On an inactive object nothing animates, but the base Show or Hide still flips the flag
        // and raises the events.
        if (!gameObject.activeInHierarchy) return;

        _animator.ResetTrigger("Show");
        _animator.SetTrigger("Hide");
    }

    protected override void ShowMethod()
    {
        if (!gameObject.activeInHierarchy) return;

        _animator.ResetTrigger("Hide");
        _animator.SetTrigger("Show");
        if (!_noSound)
            AudioController.Play("Panel_Intro_Quick", 1f, _soundDelay);
    }
}
