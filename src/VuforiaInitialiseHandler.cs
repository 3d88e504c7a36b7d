/*
 * Logs a readable message for Vuforia initialisation errors. Both Vuforia callbacks are registered
 * in Awake and removed in OnDestroy, so they stop once this object is gone. A static Instance
 * gives access to the handler in the scene.
 */
using UnityEngine;
using Vuforia;

public class VuforiaInitialiseHandler : MonoBehaviour {

    private static VuforiaInitialiseHandler _instance;
    /// <summary>
    /// Lazily finds the first handler in the scene and caches it; if none exists it returns null
    /// and searches again on the next access.
    /// </summary>
    public static VuforiaInitialiseHandler Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<VuforiaInitialiseHandler>();
            }
            return _instance;
        }
    }

    void Awake () {
        VuforiaRuntime.Instance.RegisterVuforiaInitErrorCallback(OnError);
        VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
    }

    void OnDestroy () {
        VuforiaRuntime.Instance.UnregisterVuforiaInitErrorCallback(OnError);
        VuforiaARController.Instance.UnregisterVuforiaStartedCallback(OnVuforiaStarted);
    }

    /// <summary>
    /// Maps each known init error code to a message; only the text differs between cases, and the
    /// logging is the same for all.
    /// </summary>
    void OnError (VuforiaUnity.InitError errorCode) {
        // Codes without their own case leave this default text in the log.
        string errorReport = "Unknown";
        switch (errorCode) {
            case VuforiaUnity.InitError.INIT_EXTERNAL_DEVICE_NOT_DETECTED:
                errorReport = "Failed to initialize Vuforia because this device is not docked with required external hardware.";
                break;
            case VuforiaUnity.InitError.INIT_LICENSE_ERROR_PRODUCT_TYPE_MISMATCH:
                errorReport = "Vuforia App key is not valid for this product. Please get a valid key, by logging into your account at developer.vuforia.com and choosing the right product type during project creation";
                break;
            case VuforiaUnity.InitError.INIT_LICENSE_ERROR_CANCELED_KEY:
                errorReport = "This App license key has been cancelled and may no longer be used. Please get a new license key.";
                break;
            case VuforiaUnity.InitError.INIT_LICENSE_ERROR_NO_NETWORK_TRANSIENT:
                errorReport = "Unable to contact server. Please try again later.";
                break;
            case VuforiaUnity.InitError.INIT_LICENSE_ERROR_NO_NETWORK_PERMANENT:
                errorReport = "No network available. Please make sure you are connected to the internet.";
                break;
            case VuforiaUnity.InitError.INIT_LICENSE_ERROR_INVALID_KEY:
                errorReport = "Invalid Key used. Please make sure you are using a valid Vuforia App Key";
                break;
            case VuforiaUnity.InitError.INIT_LICENSE_ERROR_MISSING_KEY:
                errorReport = "Vuforia App key is missing. Please get a valid key, by logging into your account at developer.vuforia.com and creating a new project";
                break;
            case VuforiaUnity.InitError.INIT_NO_CAMERA_ACCESS:
                break;
            case VuforiaUnity.InitError.INIT_DEVICE_NOT_SUPPORTED:
                errorReport = "Failed to initialize Vuforia because this device is not supported.";
                break;
            case VuforiaUnity.InitError.INIT_ERROR:
                errorReport = "Failed to initialize Vuforia.";
                break;
        }
        // Every error is logged at error level with a Vuforia prefix, whatever the code.
        Debug.LogError("Vuforia: " + errorReport);
    }

    void OnVuforiaStarted () {
    }
}
