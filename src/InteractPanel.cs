/*
 * Animated panel that forwards every slider change as OnSliderValueChanged and resets the slider
 * to 0 whenever it hides.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class InteractPanel : UIElementAnimated
{
    [SerializeField] private Slider _slider;

    public event Action<float> OnSliderValueChanged;

    protected override void OnAwake()
    {
        base.OnAwake();

        _slider.onValueChanged.AddListener(HandleSliderValueChanged);
    }

    protected override void OnHide()
    {
        base.OnHide();

        // Setting value through the property fires onValueChanged when the value differs, so
        // listeners also receive 0 if the slider was elsewhere.
        _slider.value = 0f;
    }

    private void HandleSliderValueChanged(float value)
    {
        if (OnSliderValueChanged != null)
        {
            OnSliderValueChanged(value);
        }
    }
}
