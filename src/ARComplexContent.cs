/*
 * Moves a piece of content under whichever of its tracked parts is still visible. Each part's
 * tracking change is first forwarded as this object's OnTrackingChanged. It is then recorded in a
 * list of currently tracked parts. Once two parts have been tracked together, later gains and
 * losses re-parent the content onto a remaining part and keep its world pose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ARComplexContent : MonoBehaviour {

    [SerializeField]
    private ARComplexContentPart[] _parts;
    private int _trackersSetupCount = 2;

    private List<ARComplexContentPart> _partsTracking = new List<ARComplexContentPart>();

    private bool _trackersSetup = false;
    private ARComplexContentPart _lastAnchorPart;

    public event Action<ARComplexContent, bool> OnTrackingChanged;

    private void Awake() {
        for (int i = 0; i < _parts.Length; i++) {
            _parts[i].OnTrackingChanged += HandleOnTrackingChanged;
        }
    }

    public void ResetTrackersSetup()
    {
        _trackersSetup = false;
    }

    private void HandleOnTrackingChanged(ARComplexContentPart contentPart, bool status) {
        if (OnTrackingChanged != null) {
            OnTrackingChanged(this, status);
        }
        if (status) {
            _partsTracking.Add(contentPart);
            // Setup turns on only when the list reaches exactly the required count. For example, A
            // and B found gives 2 and sets it. A lost then leaves [B] and pivots on B. A third
            // part found with [B, A] present makes 3 and re-pivots on the stored anchor.
            if (_partsTracking.Count == _trackersSetupCount) {
                _trackersSetup = true;
            } else if (_trackersSetup) {
                PivotContent(_lastAnchorPart);
            }
        } else {
            _partsTracking.Remove(contentPart);
            if (_trackersSetup) {
                if (_partsTracking.Count > 0) {
                    _lastAnchorPart = _partsTracking[0];
                    PivotContent(_lastAnchorPart);
                }
            }
        }
    }

    /// <summary>
    /// Re-anchors the content on the part, keeping its world pose.
    /// </summary>
    private void PivotContent(ARComplexContentPart contentPart) {
        transform.SetParent(contentPart.transform, true);
    }
}
