/*
 * Holds the scanning, robotic-arms and cytropac states and switches between them, re-raising their
 * button and dialog events as this screen's own events. The activeState setter hides the old state
 * and shows the new one, so this screen shows at most one state at a time. The bottom bar follows
 * the active state's ShowBotBar flag after each switch, on enable, and when that state's intro
 * dialog closes. Three pump toggles can be set from outside through SetPumpMenuButton, and they
 * report a selection through OnPumpButton.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections;

public class ExperienceScreen : UIElement
{
    public event Action OnGetMarkersButton;
    public event Action OnCaptureButton;
    public event Action<EPumpButton> OnPumpButton;
    public event Action OnFtueShown;

    [SerializeField] private ExperienceStates _experienceStates;
    [SerializeField] private PumpButtons _pumpButtons;
    [SerializeField] private TopBar _topBar;
    [SerializeField] private BotBar _botBar;

    private ExperienceState _activeState;
    private ExperienceState activeState
    {
        get
        {
            return _activeState;
        }
        set
        {
            // Setting the current state again returns early, so the state is not hidden and shown
            // again.
            if (_activeState == value)
                return;
            if(_activeState!=null)
                _activeState.Hide();

            _activeState = value;

            if (_activeState != null)
                _activeState.Show();
        }
    }

    private void Awake()
    {
        _botBar.OnCaptureButton += HandleCaptureButton;

        _experienceStates.scanning.OnGetMarkersButton += HandleGetMarkersButton;

        // The lambda passes the state along, so HandleFtueClosed can ignore a dialog that closes
        // after the user has switched to another state.
        _experienceStates.cytropac.OnFtueClosed += () => HandleFtueClosed(_experienceStates.cytropac);
        _experienceStates.cytropac.OnFtueDisplayed += HandleFtueShown;

        _experienceStates.roboticArms.OnFtueClosed += () => HandleFtueClosed(_experienceStates.roboticArms);
        _experienceStates.roboticArms.OnFtueDisplayed += HandleFtueShown;

        // Starts in scanning unless a state was already set before Awake ran.
        if (activeState == null)
            activeState = _experienceStates.scanning;

        // Listeners fire when a toggle turns on and when it turns off; HandlePumpButton drops the
        // off events.
        _pumpButtons.instructButton.onValueChanged.AddListener(
            (bool newState) => HandlePumpButton(EPumpButton.Instruct, newState));
        _pumpButtons.interactButton.onValueChanged.AddListener(
            (bool newState) => HandlePumpButton(EPumpButton.Interact, newState));
        _pumpButtons.visualizeButton.onValueChanged.AddListener(
            (bool newState) => HandlePumpButton(EPumpButton.Visualize, newState));
    }

    private void OnEnable()
    {
        ShowBotBar();
    }

    protected override void HideMethod()
    {
        if (_botBar.IsShown)
            _botBar.Hide();

        base.HideMethod();
    }

    public void SwitchState(EState mode)
    {
        switch (mode)
        {
            case EState.Scanning:
                _topBar.Text = ProjectConstants.ExperienceScreenValues.TopBarTextScanning;
                activeState = _experienceStates.scanning;
                break;
            case EState.RoboticArms:
                _topBar.Text = ProjectConstants.ExperienceScreenValues.TopBarTextExperience;
                activeState = _experienceStates.roboticArms;
                break;
            case EState.Cytropac:
                _topBar.Text = ProjectConstants.ExperienceScreenValues.TopBarTextExperience;
                activeState = _experienceStates.cytropac;
                break;
            // None hides the current state and leaves no active state, so the ShowBotBar call
            // below returns without touching the bar.
            case EState.None:
                if (activeState != null)
                    activeState.Hide();

                activeState = null;
                break;
        }

        ShowBotBar();
    }

    public void SetPumpMenuButton(EPumpButton button)
    {
        // Does nothing until the cytropac state's intro dialog has been closed.
        if (!_experienceStates.cytropac.ShowBotBar)
            return;

        // The group is cleared first and each toggle forced off, so switching the chosen one on
        // always fires onValueChanged(true). That plays the click and raises OnPumpButton even if
        // the toggle was already selected.
        _pumpButtons.visualizeButton.group.SetAllTogglesOff();

        switch (button)
        {
            case EPumpButton.Instruct:
                _pumpButtons.visualizeButton.isOn = false;
                _pumpButtons.interactButton.isOn = false;
                _pumpButtons.instructButton.isOn = false;
                _pumpButtons.instructButton.isOn = true;
                break;
            case EPumpButton.Interact:
                _pumpButtons.visualizeButton.isOn = false;
                _pumpButtons.interactButton.isOn = false;
                _pumpButtons.instructButton.isOn = false;
                _pumpButtons.interactButton.isOn = true;
                break;
            case EPumpButton.Visualize:
                _pumpButtons.visualizeButton.isOn = false;
                _pumpButtons.interactButton.isOn = false;
                _pumpButtons.instructButton.isOn = false;
                _pumpButtons.visualizeButton.isOn = true;
                break;
            case EPumpButton.None:
                ResetMenuButtons();
                break;
        }
    }

    public void ResetMenuButtons()
    {
        // Runs on the scene-bound coroutine host, so the reset still happens while this screen is
        // inactive, as soon as the visualize toggle becomes active and enabled.
        CorUtility.RunCoroutine(ResetMenuButtonsRoutine());
    }

    private void HandleFtueShown()
    {
        if(OnFtueShown != null)
            OnFtueShown();
    }

    private IEnumerator ResetMenuButtonsRoutine()
    {
        yield return new WaitUntil(() => _pumpButtons.visualizeButton.isActiveAndEnabled);

        _pumpButtons.visualizeButton.group.SetAllTogglesOff();
    }

    private void HandleCaptureButton()
    {
        if(OnCaptureButton != null)
            OnCaptureButton();
    }

    /// <summary>
    /// With no active state the bar is left as it is; otherwise the bar matches the state's
    /// ShowBotBar.
    /// </summary>
    private void ShowBotBar()
    {
        if (activeState == null)
            return;
        if (activeState.ShowBotBar)
            _botBar.Show();
        else
            _botBar.Hide();
    }

    private void HandleFtueClosed(ExperienceState experience)
    {
        // Shows only the bar, and only if the state whose dialog closed is still the active, shown
        // one.
        if (experience.IsShown && activeState == experience)
        {
            _botBar.Show();
        }
    }
    private void HandlePumpButton(EPumpButton button, bool state)
    {
        // Only a toggle turning on counts as a selection. The off events caused by the group
        // clearing the other toggles are ignored.
        if (!state)
            return;
        AudioController.Play("Click");
        if (OnPumpButton != null)
            OnPumpButton(button);
    }

    private void HandleGetMarkersButton()
    {
        if(OnGetMarkersButton!=null)
            OnGetMarkersButton();
    }

    [System.Serializable]
    public class PumpButtons
    {
        public Toggle visualizeButton;
        public Toggle interactButton;
        public Toggle instructButton;
    }

    [System.Serializable]
    public class ExperienceStates
    {
        public ScanningExperience scanning;
        /// <summary>
        /// Typed as the popup base class so their intro-dialog events can be subscribed in Awake.
        /// </summary>
        public ExperienceStateWithPopup roboticArms;
        public ExperienceStateWithPopup cytropac;
    }

    public enum EState
    {
        Scanning,
        RoboticArms,
        Cytropac,
        None,
    }
}
