/*
 * Keeps this object facing along the line from the camera while at least one child UIElement is
 * shown. It counts shown children from their show and hide events, and through Toggle it starts a
 * per-frame coroutine when the count rises above zero and stops it when the count falls to zero.
 * Awake subscribes once and counts. OnEnable clears _isRunning and recounts, because deactivating
 * the object stops its coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using DG.Tweening;

public class LookAtCam : MonoBehaviour
{
    /// <summary>
    /// Filled lazily from active children only when nothing was serialized; OnValidate fills the
    /// serialized array, including inactive children.
    /// </summary>
    private UIElement[] _uiElements { get {

        if (__uiElements == null)
            __uiElements = GetComponentsInChildren<UIElement>();

        return __uiElements;
    } set {
        __uiElements = value;
    } }

    [SerializeField] private UIElement[] __uiElements;
    private int _uiElementsDisplayed;
    private Coroutine _lookAtCoroutine;
    private bool _isRunning;

    private void Reset()
    {
        OnValidate();
    }

    void OnValidate()
    {
        if (__uiElements != null && __uiElements.Length > 0) return;

        __uiElements = GetComponentsInChildren<UIElement>(true);

        if (_uiElements == null || _uiElements.Length == 0)
        {
            Debug.LogError("Could not find UIElement under " + gameObject.name);
            return;
        }
    }

    private void Awake()
    {
        _uiElementsDisplayed = 0;

        for (var i = 0; i < _uiElements.Length; i++)
        {
            _uiElements[i].OnShowEvent += () => { OnPanelStatusChanged(true); };
            _uiElements[i].OnHideEvent += () => { OnPanelStatusChanged(false); };

            if (_uiElements[i].IsShown)
            {
                _uiElementsDisplayed++;
            }
        }

        Toggle(_uiElementsDisplayed > 0);
    }

    private void OnEnable()
    {
        _uiElementsDisplayed = 0;
        _isRunning = false;

        for (var i = 0; i < _uiElements.Length; i++)
        {
            if (_uiElements[i].IsShown)
            {
                _uiElementsDisplayed++;
            }
        }

        Toggle(_uiElementsDisplayed > 0);
    }

    private IEnumerator LookAtCamRoutine()
    {
        while (true)
        {
            // Reflects the camera through this object, so LookAt turns it away from the camera the
            // way a screen faces its viewer. For example, an object at (0,0,5) and a camera at
            // (0,0,0) give a target of (0,0,10) and a forward of +z.
            var pos = 2 * transform.position - Camera.main.transform.position;
            transform.LookAt(pos, Camera.main.transform.up);
            yield return null;
        }
    }

    private void OnPanelStatusChanged(bool status)
    {
        _uiElementsDisplayed += status ? 1 : -1;

        // Hide events can outnumber show events, so the count is clamped at 0, and Toggle(false)
        // resets it to 0.
        if (_uiElementsDisplayed < 0) _uiElementsDisplayed = 0;

        if (_isRunning && _uiElementsDisplayed < 1)
        {
            Toggle(false);
        }
        else if (!_isRunning && _uiElementsDisplayed > 0)
        {
            Toggle(true);
        }
    }

    private void Toggle(bool state)
    {
        if (state)
        {
            if (_isRunning) return;

            // After OnEnable clears _isRunning, the routine started in Awake is still referenced
            // here; it is stopped first so that two routines never rotate the object at once.
            if (_lookAtCoroutine != null) StopCoroutine(_lookAtCoroutine);
            _lookAtCoroutine = StartCoroutine(LookAtCamRoutine());
            _isRunning = true;
        }
        else
        {
            if (!_isRunning) return;

            if (_lookAtCoroutine != null) StopCoroutine(_lookAtCoroutine);
            _isRunning = false;
            _uiElementsDisplayed = 0;
        }
    }
}
