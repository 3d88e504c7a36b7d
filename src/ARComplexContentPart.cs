using System;
using UnityEngine;

/// <summary>
/// Anchor under one marker of an ARComplexContent: it only passes on its marker's found and lost.
/// It never shows, hides or deactivates itself; ARContentPart shows and hides the content.
/// </summary>
public class ARComplexContentPart : MonoBehaviour {

    public event Action<ARComplexContentPart, bool> OnTrackingChanged;

    private void Awake () {
        GetComponentInParent<VuforiaCustomTrackable>().OnTrackingTarget += HandleTrackingChanged;
    }

    private void HandleTrackingChanged (VuforiaCustomTrackable trackable, bool state) {
        if (OnTrackingChanged != null) {
            OnTrackingChanged(this, state);
        }
    }
}
