/*
 * Requests continuous autofocus from the camera when Vuforia starts and again each time it resumes
 * from pause, logging whether the mode was accepted. The callbacks are registered in Start and
 * removed in OnDestroy.
 */
using UnityEngine;
using Vuforia;

public class VuforiaAutoFocus : MonoBehaviour {

    void Start () {
        VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
        VuforiaARController.Instance.RegisterOnPauseCallback(OnPaused);
    }

    void OnDestroy () {
        VuforiaARController.Instance.UnregisterVuforiaStartedCallback(OnVuforiaStarted);
        VuforiaARController.Instance.UnregisterOnPauseCallback(OnPaused);
    }

    void OnVuforiaStarted() {
        bool focusModeSet = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        Debug.Log("Force focus mode: " + focusModeSet);
    }

    void OnPaused(bool p) {
        // p is true on pause, so only resuming reapplies the focus mode.
        if (!p) {
            bool focusModeSet = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            Debug.Log("Force focus mode: " + focusModeSet);
        }
    }
}
