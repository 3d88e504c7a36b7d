/*
 * Bottom bar whose capture button plays the capture sound and then raises OnCaptureButton for any
 * subscriber; showing and hiding come from the animated base element.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BotBar : UIElementAnimated
{
    public event Action OnCaptureButton;
    [SerializeField] private Button _captureButton;

    protected override void OnAwake()
    {
        base.OnAwake();

        _captureButton.onClick.AddListener(HandleCaptureButton);
    }

    private void HandleCaptureButton()
    {
        AudioController.Play("Take_Picture");
        if (OnCaptureButton != null)
        {
            OnCaptureButton();
        }
    }
}
