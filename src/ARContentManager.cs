/*
 * Shows timed UI panels when MainSpreadAnimationHelper children request them. It relays
 * PumpManager's button and reset events to its own subscribers and passes button presses and state
 * changes down to PumpManager. Each panel index owns one coroutine slot, so panels time out
 * independently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ARContentManager : MonoBehaviour {

    [SerializeField]
    private float _visualizeIterationDuration;
    [SerializeField]
    private VisualizeARUIPanel[] _visualizePanels;
    [SerializeField]
    private PumpManager _pumpManager;

    [SerializeField, HideInInspector]
    private MainSpreadAnimationHelper[] _mainSpreadAnimationHelpers;

    private VisualizeARUIPanel _currentPanel;

    private int _visualizeIterationId;
    private Coroutine[] _displayRoutines;

    public event Action<EPumpButton> OnPumpButton;
    public event Action OnPumpReset;

    private void OnValidate()
    {
        // Collects the child helpers at edit time; the array is serialized but hidden so Awake can
        // subscribe without a runtime search.
        _mainSpreadAnimationHelpers = GetComponentsInChildren<MainSpreadAnimationHelper>();
    }

    private void Awake()
    {
        _pumpManager.OnPumpButton += HandlePumpButton;
        _pumpManager.OnPumpReset += HandlePumpReset;
        // One slot per panel; panel ids coming from the helpers must be valid indexes into
        // _visualizePanels.
        _displayRoutines = new Coroutine[_visualizePanels.Length];
        for (int i = 0; i < _mainSpreadAnimationHelpers.Length; i++)
        {
            _mainSpreadAnimationHelpers[i].OnDisplayPanel += HandleDisplayPanel;
        }
    }

    public void PressPumpButton(EPumpButton button)
    {
        _pumpManager.ClickButton(button);
    }

    public void SetPumpState(EPumpButton state)
    {
        _pumpManager.SetPumpState(state);
    }

    /// <summary>
    /// A panel requested again while shown restarts its display time.
    /// </summary>
    private void HandleDisplayPanel(int panel) {
        if (_displayRoutines[panel] != null) StopCoroutine(_displayRoutines[panel]);
        _displayRoutines[panel] = StartCoroutine(DisplayPanel(panel));
    }

    /// <summary>
    /// Shows the panel, waits _visualizeIterationDuration seconds, then hides it. For example, with
    /// a 5 s duration, requesting panel 2 at t=0 and again at t=3 keeps it shown until t=8.
    /// </summary>
    private IEnumerator DisplayPanel (int panel) {
        _visualizePanels[panel].Show();
        yield return new WaitForSeconds(_visualizeIterationDuration);
        _visualizePanels[panel].Hide();
    }

    private void HandlePumpButton(EPumpButton button)
    {
        if (OnPumpButton != null)
        {
            OnPumpButton(button);
        }
    }

    private void HandlePumpReset()
    {
        if (OnPumpReset != null)
        {
            OnPumpReset();
        }
    }
}
