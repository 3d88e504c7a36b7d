/*
 * Shows and hides AR content in response to the tracking events of the nearest
 * VuforiaCustomTrackable on this object or a parent. Hiding first moves the content 1000 units up
 * from its rest position, then deactivates the GameObject after _disableDelay seconds. Showing
 * restores the rest position, reactivates the object and cancels any pending deactivation.
 * Subclasses can replace the startup and deactivation steps through the virtual hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ARContent : MonoBehaviour {

    private VuforiaCustomTrackable _trackable;

    [SerializeField]
    protected float _disableDelay = 3.5f;

    private Vector3 _pos;
    private Vector3 _hiddenPos = Vector3.zero;
    private Coroutine _disableRoutine;
    private bool _shown = true;
    private bool _posMemorized = false;

    public event Action<bool> OnToggleDisplaying;

    /// <summary>
    /// The rest position is captured from localPosition on the first read and kept afterwards.
    /// Awake's Hide(false) makes that first read, so the rest position is the one set in the scene.
    /// </summary>
    private Vector3 pos {
        get {
            if (!_posMemorized) {
                _pos = transform.localPosition;
                _posMemorized = true;
            }
            return _pos;
        }
    }
    private Vector3 hiddenPos {
        get {
            _hiddenPos = pos + Vector3.up * 1000;
            return _hiddenPos;
        }
    }

    private void Awake () {
        _trackable = GetComponentInParent<VuforiaCustomTrackable>();
        if (_trackable == null) {
            Debug.LogError("Trackable not found for " + gameObject.name);
        } else {
            _trackable.OnTrackingTarget += HandleTrackingChanged;
        }
        OnAwake();
    }

    public void CancelDisable () {
        if (_disableRoutine != null) {
            StopCoroutine(_disableRoutine);
        }
    }

    /// <summary>
    /// Content starts hidden and inactive until its target is first tracked.
    /// </summary>
    protected virtual void OnAwake () {
        Hide(false);
        DisableMethod();
    }

    protected virtual void HandleTrackingChanged (VuforiaCustomTrackable trackable, bool state) {
        if (state) Show();
        else Hide();
    }

    #region Show/Hide
    protected void Hide (bool tryDisable = true) {
        // Returns early when already hidden or when the object is inactive, so the event fires
        // only on a real shown-to-hidden change.
        if (!_shown || !gameObject.activeSelf) return;
        if (OnToggleDisplaying != null) {
            OnToggleDisplaying(false);
        }
        _shown = false;
        transform.localPosition = hiddenPos;
        if (tryDisable) {
            TryDisableMethod();
        }
    }

    protected virtual void TryDisableMethod() {
        CancelDisable();
        _disableRoutine = StartCoroutine(DisableRoutine());
    }

    protected void Show () {
        // Runs when hidden or inactive; the event is raised only after position, active state and
        // the pending disable are settled.
        if (_shown && gameObject.activeSelf) return;
        _shown = true;
        transform.localPosition = pos;
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
        CancelDisable();
        if (OnToggleDisplaying != null) {
            OnToggleDisplaying(true);
        }
    }
    #endregion

    private IEnumerator DisableRoutine() {
        yield return new WaitForSeconds(_disableDelay);
        DisableMethod();
    }

    protected void DisableMethod() {
        gameObject.SetActive(false);
    }
}
