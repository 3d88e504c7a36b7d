/*
 * Animates a number in a Text label while a linked UIElement is shown. Random mode redraws the
 * real value plus noise within ±_fluctuation every 0.2 s. Decreasing mode counts down by 1 every
 * 0.8 s and wraps back to the real value. The element's show and hide events, together with
 * OnEnable, start or stop the loop through Toggle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class PercentageFluctuator : MonoBehaviour
{
    public enum FluctuationMode
    {
        Random,
        Decreasing
    }

    [SerializeField] private FluctuationMode _mode;
    [SerializeField] private float _fluctuation = 0.1f;
    [SerializeField] private Text _titleText;
    [SerializeField] private float _realValue;
    [SerializeField] private string _prefix;
    [SerializeField] private string _suffix;
    [SerializeField] private int _digitsAfterZero = 1;
    [SerializeField] private float _minimumDecreasing;
    private float _currValue;
    [SerializeField] private UIElement _uiElement;
    private Coroutine _fluctuationRoutine;

    void OnValidate()
    {
        if (_uiElement != null) return;

        _uiElement = GetComponentInChildren<UIElement>(true);

        if (_uiElement == null)
        {
            Debug.LogError("Could not find uiElement under " + gameObject.name);
            return;
        }
    }

    private void Awake()
    {
        _uiElement.OnHideEvent += () => { Toggle(false); };
        _uiElement.OnShowEvent += () => { Toggle(true); };
    }

    private void OnEnable()
    {
        Toggle(true);
    }

    private void Toggle(bool state)
    {
        if (!state)
        {
            if (_fluctuationRoutine != null) StopCoroutine(_fluctuationRoutine);
        }
        else
        {
            // Stops any running loop first, so a restart never leaves two coroutines writing to
            // the label.
            Toggle(false);

            _currValue = _realValue;

            _fluctuationRoutine = StartCoroutine(FluctuationLoop());
        }
    }

    private IEnumerator FluctuationLoop()
    {
        // Builds a composite format such as {0:N1}; with _digitsAfterZero set to 1, a value of
        // 42.37 shows as 42.4, with group separators.
        var format = "{0:N" + _digitsAfterZero + "}";

        if (_mode == FluctuationMode.Random)
        {
            while (true)
            {
                _titleText.text = _prefix + string.Format(format,
                                      (_realValue + UnityEngine.Random.Range(-_fluctuation, _fluctuation))) + _suffix;
                yield return new WaitForSeconds(0.2f);
            }
        }
        else if (_mode == FluctuationMode.Decreasing)
        {
            while (true)
            {
                // Decreasing mode prints with plain ToString, so _digitsAfterZero has no effect
                // here.
                _titleText.text = _prefix + _currValue.ToString() + _suffix;
                yield return new WaitForSeconds(0.8f);
                _currValue -= 1f;

                // Example: with a real value of 10 and a minimum of 7, the label shows 10, then 9,
                // then 8; the next step reaches 7, which resets the value to 10 before it is
                // shown.
                if (_currValue <= (_minimumDecreasing))
                    _currValue = _realValue;
            }
        }
    }
}
