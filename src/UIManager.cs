/*
 * Top-level coordinator that wires the welcome, experience, share and screenshot screens together
 * and re-exposes their button events to other code. Hiding the welcome screen shows the experience
 * screen. Capture hides the experience screen and shows the screenshot screen. ShowScreenshot then
 * swaps to the share screen, and hiding that brings the experience screen back. State changes go
 * through SwitchExperienceState, which holds back the scanning state until both intro popups are
 * closed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections;

public class UIManager : MonoBehaviour
{
    public event Action OnShareButton;
    public event Action OnCaptureButton;
    public event Action<EPumpButton> OnPumpButton;
    public event Action OnGetMarkersButton;

    [SerializeField] private UIElement _welcomeScreen;
    [SerializeField] private ExperienceScreen _experienceScreen;
    [SerializeField] private ShareScreen _shareScreen;
    [SerializeField] private UIElement _screenshotScreen;

    [SerializeField] private UIElement _armsFtuePopup;
    [SerializeField] private UIElement _cytroFtuePopup;
    [SerializeField] private UIElement _aboutPopup;

    private ExperienceScreen.EState _currentExpState;
    private Coroutine _showReticleRoutine;

    private bool _debugging;

    private void Awake()
    {
        _welcomeScreen.OnHideEvent += HandleWelcomeClose;

        _shareScreen.OnShareButton += HandleShareButton;
        _shareScreen.OnHideEvent += HandleShareScreenHide;

        _experienceScreen.OnCaptureButton += HandleCaptureButton;
        _experienceScreen.OnPumpButton += HandlePumpButton;
        _experienceScreen.OnGetMarkersButton += HandleGetMarkersButton;
        _experienceScreen.OnFtueShown += HandleFtueShown;

        // Starts in scanning, which clears every experience state and begins waiting for the
        // popups to close.
        SwitchExperienceState(ExperienceScreen.EState.Scanning);
    }

    private void Start()
    {
        // All screens are hidden before the welcome screen shows, whatever their state in the
        // scene. The share screen goes first, since its hide event shows the experience screen.
        _shareScreen.Hide();
        _experienceScreen.Hide();
        _screenshotScreen.Hide();
        _welcomeScreen.Show();
    }

    public void ShowScreenshot(Sprite shot)
    {
        _shareScreen.SetScreenshot(shot);
        // The image is set before the share screen opens, so it is already sized to the screen
        // aspect when shown.
        _screenshotScreen.Hide();
        _shareScreen.Show();
    }

    public void ToggleScreen(EScreens screen, bool state)
    {
        var screenEl = GetScreen(screen);
        // GetScreen maps the four EScreens members; any other value yields null.
        if (state)
            screenEl.Show();
        else
            screenEl.Hide();
    }

    public void SwitchExperienceState(ExperienceScreen.EState state)
    {
        _currentExpState = state;

        // Scanning is not applied directly. The screen first goes to None, and ShowReticleRoutine
        // switches it to scanning once no intro popup is showing. Any earlier waiting routine is
        // stopped, so only one is ever pending.
        if (state == ExperienceScreen.EState.Scanning)
        {
            _experienceScreen.SwitchState(ExperienceScreen.EState.None);

            if (_showReticleRoutine != null)
                StopCoroutine(_showReticleRoutine);
            _showReticleRoutine = StartCoroutine(ShowReticleRoutine());
        }
        else
        {
            _experienceScreen.SwitchState(state);
        }
    }

    public void SetPumpMenuButton(EPumpButton button)
    {
        // Ignored while the cytropac intro popup is showing.
        if (_cytroFtuePopup.IsShown)
            return;
        _experienceScreen.SetPumpMenuButton(button);
    }

    public void HidePopUps()
    {
        _armsFtuePopup.Hide();
        _cytroFtuePopup.Hide();
    }

    private void HandleFtueShown()
    {
        // An intro dialog appearing closes the about popup.
        _aboutPopup.Hide();
    }

    private void HandleWelcomeClose()
    {
        _experienceScreen.Show();
    }

    private void HandleCaptureButton()
    {
        // Capture only goes ahead when something listens; otherwise the screens stay as they are
        // and a log line is written.
        if (OnCaptureButton != null)
        {
            _experienceScreen.Hide();
            _screenshotScreen.Show();
            OnCaptureButton();
        }
        else
            Debug.Log("No subscriber to capture button");
    }

    private void HandleShareButton()
    {
        if (OnShareButton != null)
        {
            OnShareButton();
        }
    }
    private void HandleShareScreenHide()
    {
        _experienceScreen.Show();
    }

    private UIElement GetScreen(EScreens screen)
    {
        switch (screen)
        {
            case EScreens.ExperienceScreen:
                return _experienceScreen;

            case EScreens.ScreenshotScreen:
                return _screenshotScreen;

            case EScreens.ShareScreen:
                return _shareScreen;

            case EScreens.WelcomeScreen:
                return _welcomeScreen;
        }
        return null;
    }

    private void HandlePumpButton(EPumpButton button)
    {
        if(OnPumpButton!=null)
            OnPumpButton(button);
    }

    private IEnumerator ShowReticleRoutine()
    {
        yield return new WaitUntil(()=>
        {
            return !_armsFtuePopup.IsShown && !_cytroFtuePopup.IsShown;
        });

        // A state chosen during the wait takes precedence. For example,
        // SwitchExperienceState(Cytropac) called while waiting makes the routine end without
        // showing scanning.
        if (_currentExpState != ExperienceScreen.EState.Scanning)
            yield break;

        _experienceScreen.SwitchState(ExperienceScreen.EState.Scanning);
    }

    public enum EScreens
    {
        WelcomeScreen,
        ExperienceScreen,
        ShareScreen,
        ScreenshotScreen,
    }

    private void HandleGetMarkersButton()
    {
        if(OnGetMarkersButton!=null)
            OnGetMarkersButton();
    }
}
