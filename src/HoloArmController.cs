/*
 * Plays show and hide animations on its Animator and allows the playback speed to change only
 * while shown. Repeated Show or Hide calls are ignored.
 */
using UnityEngine;

public class HoloArmController : MonoBehaviour {

    [SerializeField, HideInInspector]
    private Animator _animator;

    private bool _isShown;

    private void OnValidate()
    {
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
    }

    void Awake () {
        if (_animator == null) {
            _animator = GetComponent<Animator>();
        }
    }

    public void Show () {
        if (_isShown) return;
        _isShown = true;
        SetSpeed(1f);
        _animator.ResetTrigger("Hide");
        _animator.SetTrigger("Show");
    }

    public void Hide () {
        if (!_isShown) return;
        // Speed is reset before _isShown is cleared because SetSpeed ignores calls once hidden.
        SetSpeed(1f);
        _isShown = false;
        _animator.ResetTrigger("Show");
        _animator.SetTrigger("Hide");
    }

    public void SetSpeed(float speed) {
        if (!_isShown) return;
        _animator.speed = speed;
    }
}
