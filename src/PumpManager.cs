/*
 * Runs the pump model's three modes, Visualize, Instruct and Interact, through Animator triggers,
 * UI panels, audio clips and Flurry analytics. The 3D buttons only raise OnPumpButton. The mode
 * changes when ClickButton (button animation and analytics) and SetPumpState (content) are called
 * from outside, for example through ARContentManager. _pumpState is written only by SetPumpState
 * and OnEnable. In Instruct mode, OnInstructStep freezes animation and audio and shows a step
 * panel, and closing that panel resumes both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PumpManager : MonoBehaviour {

    #region Serialized
    [SerializeField]
    private Button _visualizeButton;
    [SerializeField]
    private Button _instructButton;
    [SerializeField]
    private Button _interactButton;
    [SerializeField]
    private ClosableDialog[] _instructPanels;
    [SerializeField]
    private VisualizePanelsManager _visualizePanelsManager;
    [SerializeField]
    private PumpMaterialSwitcher _matSwitcher;
    /// <summary>
    /// Seconds between the Explode trigger and the visualize UI appearing.
    /// </summary>
    [SerializeField]
    private float _visualizeDelay = 3.7f;
    [SerializeField]
    private HoloArmController _holoArmController;
    [SerializeField]
    private ClosableDialog _interactWelcomePanel;
    [SerializeField]
    private InteractPanel _interactPanel;
    [SerializeField]
    private UIElement _interactHighlightPanel;

    [SerializeField, HideInInspector]
    private Animator _animator;
    #endregion

    #region Strings
    /// <summary>
    /// These names must match Animator parameters; each button trigger also pairs with its name
    /// plus "Release", for example VisualizeButtonRelease.
    /// </summary>
    private string _visualizeButtonTrigger = "VisualizeButton";
    private string _instructButtonTrigger = "InstructButton";
    private string _interactButtonTrigger = "InteractButton";
    private string _explodeTrigger = "Explode";
    private string _assembleTrigger = "Assemble";
    private string _instructTrigger = "Instruct";
    private string _instructSpeed = "InstructSpeed";
    private string _closeInstructTrigger = "CloseInstruct";
    #endregion

    private Coroutine _showVisualizeRoutine;
    private EPumpButton _pumpState = EPumpButton.None;
    /// <summary>
    /// The instruct step shown last; HandleInstructPanelContinue checks it for step 3.
    /// </summary>
    private int _lastStepId;
    /// <summary>
    /// The clip that ResetPump fades out and the instruct steps pause and resume.
    /// </summary>
    private AudioObject _currAudioObj;

    public event Action<EPumpButton> OnPumpButton;
    public event Action OnPumpReset;

    private void Awake () {
        if (_matSwitcher == null) {
            _matSwitcher = GetComponent<PumpMaterialSwitcher>();
        }
        for (int i = 0; i < _instructPanels.Length; i++) {
            _instructPanels[i].OnManualClose += HandleInstructPanelContinue;
        }
        // Clicks only notify listeners; they do not change the mode here.
        _visualizeButton.onClick.AddListener(() => {
            Handle3DButtonClick(EPumpButton.Visualize);
        });
        _instructButton.onClick.AddListener(() => {
            Handle3DButtonClick(EPumpButton.Instruct);
        });
        _interactButton.onClick.AddListener(() => {
            Handle3DButtonClick(EPumpButton.Interact);
        });
        _interactWelcomePanel.OnManualClose += HandleInteractWelcomeClosed;
        _interactPanel.OnSliderValueChanged += HandleArmSpeedChange;
    }

    private void OnEnable()
    {
        for (int i = 0; i < _instructPanels.Length; i++)
        {
            _instructPanels[i].Hide();
        }
        // Each enable starts with no mode and opens a session event, which OnDisable ends.
        _pumpState = EPumpButton.None;
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.BeginLogEvent(ProjectConstants.AnalyticsEvents.CytropacSession);
        if (OnPumpReset != null)
        {
            OnPumpReset();
        }
    }

    private void OnDisable()
    {
        // Ends the timed session events, the open mode's first, only if the analytics singleton
        // still exists.
        if (Analytics.MonoSingleton<Analytics.Flurry>.Instance != null)
        {
            // None has no switch case in ClickButton, so only its analytics part runs here.
            ClickButton(EPumpButton.None);
            Analytics.MonoSingleton<Analytics.Flurry>.Instance.EndLogEvent(ProjectConstants.AnalyticsEvents.CytropacSession);
        }
    }

    /// <summary>
    /// Caches the Animator on this object at edit time and logs an error when it is absent.
    /// </summary>
    private void OnValidate() {
        if (_animator == null) {
            _animator = GetComponent<Animator>();
        }
        if (_animator == null) {
            Debug.LogError("Missing animator on " + gameObject.name);
        }
    }

    private void Handle3DButtonClick (EPumpButton bttn) {
        if (OnPumpButton != null) {
            OnPumpButton(bttn);
        }
    }

    #region AnalyticsUtilities
    private string GetPumpStateEvent(EPumpButton state)
    {
        // ClickButton never passes None here, because both of its calls are guarded.
        if (state == EPumpButton.None)
        {
            return "Error:NoneState";
        }
        switch (state)
        {
            case EPumpButton.Instruct:
                return ProjectConstants.AnalyticsEvents.InstructModule;
            case EPumpButton.Interact:
                return ProjectConstants.AnalyticsEvents.InteractModule;
            case EPumpButton.Visualize:
                return ProjectConstants.AnalyticsEvents.VisualizeModule;
        }
        // Returned for any value other than the three modes.
        return "Unknown state";
    }
    #endregion

    public void ClickButton (EPumpButton button) {
        // Analytics run only when the button differs from _pumpState. The previous module's timed
        // event ends, and the new one begins and is logged as started, both tagged with a Module
        // parameter.
        if (button != _pumpState)
        {
            if (_pumpState != EPumpButton.None)
            {
                string endModuleCode = GetPumpStateEvent(_pumpState);
                Dictionary<string, string> endModuleParameters = new Dictionary<string, string>();
                endModuleParameters.Add("Module", endModuleCode);
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.EndLogEvent(
                    ProjectConstants.AnalyticsEvents.CytropacModuleSession, endModuleParameters);
            }

            if (button != EPumpButton.None)
            {
                string moduleCode = GetPumpStateEvent(button);
                Dictionary<string, string> moduleParameters = new Dictionary<string, string>();
                moduleParameters.Add("Module", moduleCode);

                Analytics.MonoSingleton<Analytics.Flurry>.Instance.BeginLogEvent(
                    ProjectConstants.AnalyticsEvents.CytropacModuleSession,
                    moduleParameters);

                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent(
                    ProjectConstants.AnalyticsEvents.CytropacModuleStarted, moduleParameters);
            }
        }
        
        // For the chosen button, the other two get their Release trigger and lose any pending
        // press trigger. Its own press trigger is then set and its Release trigger cleared, so
        // stale triggers cannot replay. None changes nothing.
        switch (button) {
            case EPumpButton.Instruct:
                _animator.SetTrigger(_interactButtonTrigger + "Release");
                _animator.SetTrigger(_visualizeButtonTrigger + "Release");
                
                _animator.ResetTrigger(_interactButtonTrigger);
                _animator.ResetTrigger(_visualizeButtonTrigger);

                _animator.SetTrigger(_instructButtonTrigger);
                _animator.ResetTrigger(_instructButtonTrigger + "Release");
            break;
            case EPumpButton.Interact:
                _animator.SetTrigger(_visualizeButtonTrigger + "Release");
                _animator.SetTrigger(_instructButtonTrigger + "Release");

                _animator.ResetTrigger(_visualizeButtonTrigger);
                _animator.ResetTrigger(_instructButtonTrigger);

                _animator.SetTrigger(_interactButtonTrigger);
                _animator.ResetTrigger(_interactButtonTrigger + "Release");
            break;
            case EPumpButton.Visualize:
                _animator.SetTrigger(_interactButtonTrigger + "Release");
                _animator.SetTrigger(_instructButtonTrigger + "Release");

                _animator.ResetTrigger(_interactButtonTrigger);
                _animator.ResetTrigger(_instructButtonTrigger);

                _animator.SetTrigger(_visualizeButtonTrigger);
                _animator.ResetTrigger(_visualizeButtonTrigger + "Release");
            break;
        }
    }

    /// <summary>
    /// Returns every mode's UI, animation speed, materials, arm and audio to neutral. SetPumpState
    /// calls it before entering any mode, including the same mode again.
    /// </summary>
    private void ResetPump () {
        if (_showVisualizeRoutine != null) {
            StopCoroutine(_showVisualizeRoutine);
        }
        _visualizePanelsManager.HideVisualizeUI();
        for (int i = 0; i < _instructPanels.Length; i++) {
            _instructPanels[i].Hide();
        }
        _lastStepId = 0;
        _interactHighlightPanel.Hide();
        _interactWelcomePanel.Hide();
        _interactPanel.Hide();
        // Restores normal instruct playback in case a step left it frozen at 0.
        _animator.SetFloat(_instructSpeed, 1f);
        _matSwitcher.SetTransparency(PumpMaterialSwitcher.TranspState.Off);
        _holoArmController.Hide();
        if (_currAudioObj != null) {
            _currAudioObj.FadeOut(0.5f);
        }
    }

    private void HandleInteractWelcomeClosed () {
        // The Interact panel opens only if the mode is still Interact when the welcome dialog is
        // closed.
        if (_pumpState == EPumpButton.Interact) {
            _interactPanel.Show();
        }
    }

    private void HandleArmSpeedChange (float speed) {
        // The slider value is scaled by 4, so 0.5 gives an arm speed of 2; the arm ignores this
        // while hidden.
        _holoArmController.SetSpeed(speed * 4f);
    }

    public void SetPumpState(EPumpButton state) {
        ResetPump();
        // The second visualize clip plays only when leaving the no-mode state, and it is not
        // stored in _currAudioObj.
        if (_pumpState != state)
        {
            if (_pumpState == EPumpButton.None)
            {
                AudioController.Play("Cytropac_Visualize_2");
            }
        }

        // The branches read the previous _pumpState, which is assigned only after the switch.
        switch (state) {
            case EPumpButton.Instruct:
                _animator.ResetTrigger(_explodeTrigger);
                _animator.ResetTrigger(_closeInstructTrigger);
                _animator.SetTrigger(_instructTrigger);
            break;
            case EPumpButton.Interact:
                _interactHighlightPanel.Show();
                _holoArmController.Show();
                _interactWelcomePanel.Show();
                _animator.ResetTrigger(_explodeTrigger);
                _animator.ResetTrigger(_instructTrigger);

                // For example, None to Interact sets Assemble, Instruct to Interact sets
                // CloseInstruct, and Visualize to Interact sets neither.
                if (_pumpState == EPumpButton.None) {
                    _animator.SetTrigger(_assembleTrigger);
                }

                if (_pumpState == EPumpButton.Instruct) {
                    _animator.SetTrigger(_closeInstructTrigger);
                }
                break;
            case EPumpButton.Visualize:
                _animator.ResetTrigger(_instructTrigger);
                _animator.ResetTrigger(_closeInstructTrigger);
                _animator.SetTrigger(_explodeTrigger);
                // The visualize UI appears after _visualizeDelay; ResetPump stops this routine if
                // the mode changes first.
                _showVisualizeRoutine = StartCoroutine(ShowVisualizeDetailsRoutine());
                // Kept in _currAudioObj so ResetPump can fade it out.
                _currAudioObj = AudioController.Play("Cytropac_Visualize_1", transform.position, transform);
                break;
            case EPumpButton.None:
                _animator.ResetTrigger(_explodeTrigger);
                _animator.ResetTrigger(_instructTrigger);
                _animator.ResetTrigger(_closeInstructTrigger);
                break;
        }
        _pumpState = state;
    }

    private IEnumerator ShowVisualizeDetailsRoutine () {
        yield return new WaitForSeconds(_visualizeDelay);
        _visualizePanelsManager.ShowVisualizeUI();
    }

    /// <summary>
    /// Releases all three buttons and raises OnPumpReset without changing _pumpState.
    /// </summary>
    public void OnExperienceDone() {
        _animator.ResetTrigger(_visualizeButtonTrigger);
        _animator.ResetTrigger(_instructButtonTrigger);
        _animator.ResetTrigger(_interactButtonTrigger);
        _animator.SetTrigger(_visualizeButtonTrigger + "Release");
        _animator.SetTrigger(_instructButtonTrigger + "Release");
        _animator.SetTrigger(_interactButtonTrigger + "Release");
        if (OnPumpReset != null)
        {
            OnPumpReset();
        }
    }

    public void OnCytropacVisualizeEnding() {
        // Stored so ResetPump can fade this clip as well.
        _currAudioObj = AudioController.Play("Cytropac_Visualize_2", transform.position, transform);
    }

    public void OnCytropacSpawn()
    {
        AudioController.Play("Intro_MainSpread", transform.position, transform);
    }

    public void OnInstructStep(int stepID)
    {
        // Steps are ignored outside Instruct mode.
        if (_pumpState != EPumpButton.Instruct)
        {
            return;
        }

        // Steps 1 and 2 start their clip paused, so it plays only once the step panel is
        // continued; other steps pause the current clip.
        if (stepID == 1)
        {
            _currAudioObj = AudioController.Play("Cytropac_Instruct_1", transform.position, transform);
            _currAudioObj.Pause();
        }
        else if (stepID == 2)
        {
            _currAudioObj = AudioController.Play("Cytropac_Instruct_2", transform.position, transform);
            _currAudioObj.Pause();
        }
        else if (_currAudioObj != null)
        {
            _currAudioObj.Pause();
        }
        // InstructSpeed 0 freezes the instruct animation until the panel is closed.
        _animator.SetFloat(_instructSpeed, 0);
        // Step ids are 1-based: step 1 shows _instructPanels[0], so ids must lie between 1 and the
        // panel count.
        _instructPanels[stepID - 1].Show();
        _lastStepId = stepID;
    }

    /// <summary>
    /// Runs when any instruct panel is closed manually. It restores animation speed, ends the
    /// experience after step 3, and resumes paused audio.
    /// </summary>
    private void HandleInstructPanelContinue()
    {
        _animator.SetFloat(_instructSpeed, 1f);
        if (_lastStepId == 3)
        {
            OnExperienceDone();
        }

        if (_currAudioObj != null)
        {
            _currAudioObj.Unpause();
        }
    }
}
