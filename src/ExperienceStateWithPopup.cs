/*
 * Shows a one-time intro dialog some time after the state is shown, and asks for the bottom bar
 * only after that dialog has been closed. Each show restarts a scene-bound routine that waits
 * until the state is shown and active, waits _displayFtueDelay seconds more, then shows the dialog
 * and raises OnFtueDisplayed. Hiding or disabling the state before then cancels the routine. Once
 * the dialog has been displayed, show and hide schedule nothing further.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ExperienceStateWithPopup : ExperienceState
{
    public event Action OnFtueDisplayed;
    public override bool ShowBotBar { get { return _ftueClosed; } }

    [SerializeField] protected ClosableDialog _ftueDialog;
    [SerializeField] private float _displayFtueDelay = 3f;

    private bool _ftueDialogDisplayed = false;
    private bool _ftueClosed = false;

    private ManagedRoutine _displayFtueRoutine = null;

    protected override void OnShow()
    {
        if (_ftueDialogDisplayed)
            return;

        // Stops any pending routine first, so repeated shows never queue two dialogs.
        if (_displayFtueRoutine != null)
            _displayFtueRoutine.StopRoutine();
        _displayFtueRoutine = DisplayFtueRoutine().RunCoroutine();
    }
    protected override void OnHide()
    {
        if (_ftueDialogDisplayed)
            return;

        if (_displayFtueRoutine != null)
            _displayFtueRoutine.StopRoutine();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if(_ftueDialogDisplayed)
            return;
        
        if (_displayFtueRoutine != null)
            _displayFtueRoutine.StopRoutine();
    }

    private void Awake()
    {
        _ftueDialog.OnClose += HandleFtueClose;
    }

    private void HandleFtueClose()
    {
        _ftueClosed = true;
        HandleFtueClosed();
    }

    private IEnumerator DisplayFtueRoutine()
    {
        // The routine runs on the shared host rather than on this object, so it has to wait until
        // this state is both shown and active itself.
        yield return new WaitUntil(()=>_isShown && gameObject.activeInHierarchy);
        
        yield return new WaitForSeconds(_displayFtueDelay);

        _ftueDialog.Show();
        _ftueDialogDisplayed = true;

        if(OnFtueDisplayed!=null)
            OnFtueDisplayed();
    }
}
