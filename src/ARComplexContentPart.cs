using System;
using UnityEngine;

/// <summary>
/// Content part under one marker of an ARComplexContent. Listeners hear found and lost before the
/// part itself shows or hides.
/// </summary>
public class ARComplexContentPart : ARContent {

    public event Action<ARComplexContentPart, bool> OnTrackingChanged;

    protected override void HandleTrackingChanged (VuforiaCustomTrackable trackable, bool state) {
        if (OnTrackingChanged != null) {
            OnTrackingChanged(this, state);
        }
        base.HandleTrackingChanged(trackable, state);
    }
}
