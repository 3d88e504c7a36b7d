/*
 * Turns Vuforia status changes for one image target into a single tracked flag and raises
 * OnTrackingTarget only when that flag changes. Extended tracking counts as still tracked for a
 * grace period, after which the target is treated as lost. FakeTracking drives the same paths
 * without the camera.
 */
using UnityEngine;
using System.Collections;
using Vuforia;
using System;

public class VuforiaCustomTrackable : MonoBehaviour, ITrackableEventHandler {

	private TrackableBehaviour mTrackableBehaviour;
	private ImageTargetBehaviour _ImageTargetBehaviour;
	private bool _state;
	private bool _disabling;
	/// <summary>
	/// Grace period in seconds, shared by every instance.
	/// </summary>
	private static float _extendedTrackingDuration = 3f;

	public event Action<VuforiaCustomTrackable, bool> OnTrackingTarget;
	public event Action<VuforiaCustomTrackable> OnExtendedTracking;

	private Coroutine _disableTrackingRoutine;

	void Start() {
		mTrackableBehaviour = GetComponent<TrackableBehaviour>();
		if (mTrackableBehaviour) {
			mTrackableBehaviour.RegisterTrackableEventHandler(this);
			_ImageTargetBehaviour = (ImageTargetBehaviour)mTrackableBehaviour;
		}
	}

	#region Debug
	public void OnTrackableStateChanged(
		TrackableBehaviour.Status previousStatus,
		TrackableBehaviour.Status newStatus)
	{
		// Ignored unless already tracked; otherwise it restarts the grace timer. For example,
		// tracked at t=0 and extended at t=1 gives a loss at t=4 unless tracking returns.
		if (newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
			if (!_state) {
				return;
			}
			if (_disableTrackingRoutine != null) {
				StopCoroutine(_disableTrackingRoutine);
			}
			_disableTrackingRoutine = StartCoroutine(DisableTrackingRoutine());
			if (OnExtendedTracking != null) {
				OnExtendedTracking(this);
			}
		} else if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED) {
			OnTrackingFound();
		} else {
			OnTrackingLost();
		}
	}
	#endregion

	private void OnTrackingFound() {
		// Cancels a pending grace loss even when already tracked; extended tracking starts and the
		// event fires only on a false-to-true change.
		if (_disableTrackingRoutine != null) {
			StopCoroutine(_disableTrackingRoutine);
		}
		_disabling = false;
		if (_state) { return; }

		_state = true;
		if (_ImageTargetBehaviour != null && _ImageTargetBehaviour.ImageTarget != null) {
			_ImageTargetBehaviour.ImageTarget.StartExtendedTracking();
		}
		if (OnTrackingTarget != null) {
			OnTrackingTarget(this, true);
		}
	}

	private void OnTrackingLost() {
		_disabling = false;
		if (!_state) { return; }

		if (_ImageTargetBehaviour != null && _ImageTargetBehaviour.ImageTarget != null) {
			_ImageTargetBehaviour.ImageTarget.StopExtendedTracking();
		}
		_state = false;
		if (OnTrackingTarget != null) {
			OnTrackingTarget(this, false);
		}
	}

	public void FakeTracking(bool state) {
		if (state) {
			OnTrackingFound();
		} else {
			OnTrackingLost();
		}
	}

	private IEnumerator DisableTrackingRoutine() {
		_disabling = true;
		yield return new WaitForSeconds(_extendedTrackingDuration);
		OnTrackingLost();
	}

	/// <summary>
	/// Forces the loss early, but only while a grace timer is pending.
	/// </summary>
	public void DisableIfIsExtendedTracking() {
		if (_disabling) {
			OnTrackingLost();
		} else {
			return;
		}
	}

}
