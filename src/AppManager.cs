using System.Collections;
using UnityEngine;

/// <summary>
/// Joins the managers: tracking switches the experience states, UI presses drive the pump and the
/// share manager, and the pump's own buttons drive the mode menu.
/// </summary>
public class AppManager : MonoBehaviour
{
    [SerializeField] private UIManager _uiManager;
    [SerializeField] private TrackingManager _trackingManager;
    [SerializeField] private ARContentManager _arContentManager;
    [SerializeField] private ShareManager _shareManager;

    private TrackingManager.ETrackingSet _trackingSet = TrackingManager.ETrackingSet.None;

    private void Awake()
    {
        _trackingManager.OnTrackingSetChanged += HandleTrackingSetChanged;
        _trackingManager.OnTrackingChanged += HandleTrackingChanged;

        _uiManager.OnPumpButton += HandlePumpButton;
        _uiManager.OnCaptureButton += HandleCaptureButton;
        _uiManager.OnShareButton += _shareManager.ShareScreenshot;
        _uiManager.OnGetMarkersButton += _shareManager.SendMarkersViaEmail;

        // The pump's 3D buttons go through the menu, whose toggle comes back as a UI press.
        _arContentManager.OnPumpButton += _uiManager.SetPumpMenuButton;
        _arContentManager.OnPumpReset += HandlePumpReset;
    }

    private void HandleTrackingSetChanged(TrackingManager.ETrackingSet trackingSet)
    {
        _trackingSet = trackingSet;
    }

    private void HandleTrackingChanged(bool tracking)
    {
        if (!tracking)
            _uiManager.SwitchExperienceState(ExperienceScreen.EState.Scanning);
        else if (_trackingSet == TrackingManager.ETrackingSet.Cytropac)
            _uiManager.SwitchExperienceState(ExperienceScreen.EState.Cytropac);
        else
            _uiManager.SwitchExperienceState(ExperienceScreen.EState.RoboticArms);
    }

    private void HandlePumpButton(EPumpButton button)
    {
        // ClickButton compares with the mode before SetPumpState changes it.
        _arContentManager.PressPumpButton(button);
        _arContentManager.SetPumpState(button);
    }

    private void HandlePumpReset()
    {
        _uiManager.SetPumpMenuButton(EPumpButton.None);
    }

    private void HandleCaptureButton()
    {
        StartCoroutine(CaptureRoutine());
    }

    private IEnumerator CaptureRoutine()
    {
        yield return _shareManager.CapturePhotoCor();
        yield return _shareManager.LoadScreenshotCor();

        _uiManager.ShowScreenshot(_shareManager.ShotSprite);
    }
}
