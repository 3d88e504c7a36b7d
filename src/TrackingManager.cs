/*
 * Splits the trackables into two sets: the one at index 2 is Cytropac and any other is
 * RoboticArms. It counts the tracked targets of the current set. A target from the other set
 * disables the old set's extended tracking, resets the count and announces the new set.
 * OnTrackingChanged marks the current set's first find and its last loss.
 */
using System;
using Analytics;
using UnityEngine;

public class TrackingManager : MonoBehaviour
{

    public enum ETrackingSet
    {
        RoboticArms,
        Cytropac,
        None
    }

    [SerializeField] private VuforiaCustomTrackable[] _trackables;
    [SerializeField] private int _markersTracking;

    public event Action<bool> OnTrackingChanged;
    public event Action<ETrackingSet> OnTrackingSetChanged;

    [SerializeField] private ETrackingSet _currSet = ETrackingSet.None;

    private void Awake()
    {
        for (var i = 0; i < _trackables.Length; i++)
        {
            _trackables[i].OnTrackingTarget += OnTracking;
            _trackables[i].OnExtendedTracking += OnExtendedTracking;
        }
    }

    /// <summary>
    /// Awake subscribes only to the array as it stands at that time.
    /// </summary>
    public void GetTrackables()
    {
        _trackables = FindObjectsOfType<VuforiaCustomTrackable>();
    }

    private void OnTracking(VuforiaCustomTrackable trackable, bool status)
    {
        var trackableSet = trackable == _trackables[2] ? ETrackingSet.Cytropac : ETrackingSet.RoboticArms;

        if (status)
        {
            #region When a tracking set changed
            // Example: two RoboticArms targets are tracked and then the Cytropac target is found.
            // Targets 0 and 1 leave extended tracking and the count drops to 0 with a false event.
            // The set then changes, a true event fires, and the count becomes 1.
            if (trackableSet != _currSet)
            {
                if (_markersTracking > 0)
                {
                    if (_currSet == ETrackingSet.Cytropac)
                    {
                        _trackables[2].DisableIfIsExtendedTracking();
                    }
                    else
                    {
                        _trackables[0].DisableIfIsExtendedTracking();
                        _trackables[1].DisableIfIsExtendedTracking();
                    }

                    _markersTracking = 0;
                    OnTrackingChanged(false);
                }

                OnTrackingSetChanged(trackableSet);
            }

            _currSet = trackableSet;

            if (_markersTracking == 0)
            {
                OnTrackingChanged(true);
            }
            #endregion
        }
        else
        {
            #region When all markers unTracked
            // A loss from the other set changes neither the event nor the count.
            if ((_markersTracking == 1) && (trackableSet == _currSet))
            {
                OnTrackingChanged(false);
            }
            #endregion
        }

        if (trackableSet == _currSet)
        {
            _markersTracking += status ? 1 : -1;
        }

        if (_markersTracking < 0)
        {
            _markersTracking = 0;
        }
    }

    private void OnExtendedTracking(VuforiaCustomTrackable trackable)
    {
        var trackableSet = trackable == _trackables[2] ? ETrackingSet.Cytropac : ETrackingSet.RoboticArms;

        if (trackableSet != _currSet)
        {
            trackable.DisableIfIsExtendedTracking();
        }
    }
}
