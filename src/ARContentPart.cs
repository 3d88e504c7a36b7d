/*
 * Makes all ARContentPart instances behave as one group. Any part gaining tracking activates every
 * part, and all parts are deactivated together after a delay only when none remain tracked. The
 * member list and tracked count are static, so they span every instance. The group deactivation
 * runs through CorUtility so it survives a scene change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ARContentPart : ARContent {

    private static List<ARContentPart> _partsManaged = new List<ARContentPart>();
    private static int _partsTracking = 0;

    private static ManagedRoutine _disableAllRoutine;

    protected override void OnAwake () {
        base.OnAwake();
        _partsManaged.Add(this);
    }

    /// <summary>
    /// A scene change destroys the whole group, so the next scene's parts count from zero.
    /// </summary>
    private void OnDestroy () {
        _partsManaged.Remove(this);
        if (_partsManaged.Count == 0) _partsTracking = 0;
    }

    protected override void HandleTrackingChanged (VuforiaCustomTrackable trackable, bool state) {
        base.HandleTrackingChanged(trackable, state);
        // Clamped at zero so a loss without a matching gain cannot make the count negative.
        _partsTracking += (state) ? 1 : -1;
        if (_partsTracking < 0) _partsTracking = 0;
        if (state) {
            ActivateAll();
            CancelDisableAll();
        } else if (_partsTracking == 0) {
            TryDisableAll();
        }
    }

    /// <summary>
    /// Left empty so the base Hide only moves a part away; deactivation is handled by the group
    /// routine.
    /// </summary>
    protected override void TryDisableMethod () { }

    private static void ActivateAll () {
        for (int i = 0; i < _partsManaged.Count; i++) {
            if (!_partsManaged[i].gameObject.activeSelf) {
                _partsManaged[i].gameObject.SetActive(true);
            }
        }
    }

    private static void TryDisableAll () {
        if (_partsManaged.Count == 0) return;
        CancelDisableAll();
        _disableAllRoutine = CorUtility.RunCoroutine(
            DisableAllRoutine(),
            surviveSceneChange: true
            );
    }

    private static void CancelDisableAll () {
        if (_disableAllRoutine != null){
            _disableAllRoutine.StopRoutine();
        }
    }

    private static IEnumerator DisableAllRoutine () {
        // The delay is read from the first registered part.
        yield return new WaitForSeconds(_partsManaged[0]._disableDelay);
        for (int i = 0; i < _partsManaged.Count; i++) {
            _partsManaged[i].DisableMethod();
        }
    }
}
