/*
 * Closable dialog with an extra button that plays a click sound and then invokes the public
 * OnGetMarkersButton delegate, if one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FindTriggerDialog : ClosableDialog
{
    [SerializeField] private Button _getMarkersButton;
    public System.Action OnGetMarkersButton;

    protected override void OnAwake()
    {
        base.OnAwake();

        _getMarkersButton.onClick.AddListener(HandleGetMarkersButton);
    }

    private void HandleGetMarkersButton()
    {
        AudioController.Play("Click");

        if (OnGetMarkersButton != null)
        {
            OnGetMarkersButton();
        }
    }
}
