/*
 * Scanning state with a button that logs an analytics event, plays a click and opens a marker-help
 * dialog. The dialog's get-markers button is forwarded as OnGetMarkersButton. Showing the state
 * closes that dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class ScanningExperience : ExperienceState
{
    [SerializeField] private Button _findMarkerDetailsBttn;
    [SerializeField] private FindTriggerDialog _findMarkerDetailsDialog;

    /// <summary>
    /// A plain delegate field rather than an event, so other code can also assign or invoke it.
    /// </summary>
    public Action OnGetMarkersButton;

    private void Awake()
    {
        _findMarkerDetailsBttn.onClick.AddListener(HandleFindMarkerDetailsBttnClick);
        _findMarkerDetailsDialog.OnGetMarkersButton += HandleGetMarkersButton;
    }

    private void HandleFindMarkerDetailsBttnClick()
    {
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent(ProjectConstants.AnalyticsEvents.LocateMarkerScreenOpened);
        AudioController.Play("Click");
        _findMarkerDetailsDialog.Show();
    }

    protected override void OnShow()
    {
        base.OnShow();

        _findMarkerDetailsDialog.Hide();
    }

    private void HandleGetMarkersButton()
    {
        if (OnGetMarkersButton != null)
            OnGetMarkersButton();
    }
}
