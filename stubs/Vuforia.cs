// Stand-in for the Vuforia camera-tracking library: there is no camera, so the host says what the
// camera sees (SetInView), starts or pauses the AR controller, or reports an init error.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, LIMITED, DETECTED, TRACKED, EXTENDED_TRACKED, UNKNOWN }

        private readonly List<ITrackableEventHandler> _handlers = new List<ITrackableEventHandler>();

        public Status CurrentStatus { get; private set; }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { _handlers.Add(handler); }

        protected virtual bool ExtendedTracking { get { return false; } }

        /// <summary>
        /// Host call. In view is TRACKED; out of view is EXTENDED_TRACKED while extended tracking is
        /// on, else NO_POSE. Handlers hear each change.
        /// </summary>
        public void SetInView(bool inView)
        {
            var next = inView ? Status.TRACKED : ExtendedTracking ? Status.EXTENDED_TRACKED : Status.NO_POSE;
            if (next == CurrentStatus) return;
            var previous = CurrentStatus;
            CurrentStatus = next;
            foreach (var handler in _handlers.ToArray()) handler.OnTrackableStateChanged(previous, next);
        }
    }

    public class ImageTarget
    {
        internal bool _extendedTracking;

        public bool StartExtendedTracking() { return _extendedTracking = true; }

        public bool StopExtendedTracking()
        {
            _extendedTracking = false;
            return true;
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour
    {
        private readonly ImageTarget _imageTarget = new ImageTarget();
        public ImageTarget ImageTarget { get { return _imageTarget; } }
        protected override bool ExtendedTracking { get { return _imageTarget._extendedTracking; } }
    }

    public class VuforiaARController
    {
        internal static VuforiaARController _instance;
        private Action _started;
        private Action<bool> _paused;

        public static VuforiaARController Instance { get { return _instance ?? (_instance = new VuforiaARController()); } }

        public void RegisterVuforiaStartedCallback(Action callback) { _started += callback; }
        public void UnregisterVuforiaStartedCallback(Action callback) { _started -= callback; }
        public void RegisterOnPauseCallback(Action<bool> callback) { _paused += callback; }
        public void UnregisterOnPauseCallback(Action<bool> callback) { _paused -= callback; }

        /// <summary>Host call: the camera has started.</summary>
        public void Start()
        {
            if (_started != null) _started();
        }

        /// <summary>Host call: the app goes to the background (true) or comes back (false).</summary>
        public void SetPaused(bool paused)
        {
            if (_paused != null) _paused(paused);
        }
    }

    public class VuforiaRuntime
    {
        internal static VuforiaRuntime _instance;
        private Action<VuforiaUnity.InitError> _initError;

        public static VuforiaRuntime Instance { get { return _instance ?? (_instance = new VuforiaRuntime()); } }

        public void RegisterVuforiaInitErrorCallback(Action<VuforiaUnity.InitError> callback) { _initError += callback; }
        public void UnregisterVuforiaInitErrorCallback(Action<VuforiaUnity.InitError> callback) { _initError -= callback; }

        /// <summary>Host call: initialisation failed with this error.</summary>
        public void ReportInitError(VuforiaUnity.InitError error)
        {
            if (_initError != null) _initError(error);
        }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }

        internal static CameraDevice _instance;

        public static CameraDevice Instance { get { return _instance ?? (_instance = new CameraDevice()); } }

        public FocusMode CurrentFocusMode { get; private set; }

        /// <summary>
        /// This stub always stores the mode and returns true, whereas Vuforia's CameraDevice
        /// returns false for a focus mode the device does not support.
        /// </summary>
        public bool SetFocusMode(FocusMode mode)
        {
            CurrentFocusMode = mode;
            return true;
        }
    }

    public static class VuforiaUnity
    {
        public enum InitError
        {
            INIT_ERROR,
            INIT_DEVICE_NOT_SUPPORTED,
            INIT_NO_CAMERA_ACCESS,
            INIT_LICENSE_ERROR_MISSING_KEY,
            INIT_LICENSE_ERROR_INVALID_KEY,
            INIT_LICENSE_ERROR_NO_NETWORK_PERMANENT,
            INIT_LICENSE_ERROR_NO_NETWORK_TRANSIENT,
            INIT_LICENSE_ERROR_CANCELED_KEY,
            INIT_LICENSE_ERROR_PRODUCT_TYPE_MISMATCH,
            INIT_EXTERNAL_DEVICE_NOT_DETECTED
        }
    }
}
