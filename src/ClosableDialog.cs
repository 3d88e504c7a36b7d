/*
 * Dialog with a close button. A click hides the dialog, plays a click sound and raises
 * OnManualClose. OnClose fires from OnHide, so it is raised by any hide, whether manual or from
 * code, and by a disable.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class ClosableDialog : UIElement
{
    public event System.Action OnClose;
    public event System.Action OnManualClose;
    [SerializeField] private Button _closeButton;

    protected override void OnAwake()
    {
        base.OnAwake();

        _closeButton.onClick.AddListener(HandleClose);
    }

    private void HandleClose()
    {
        Hide();

        AudioController.Play("Click");

        if (OnManualClose != null)
        {
            OnManualClose();
        }
    }

    protected override void OnHide()
    {
        base.OnHide();

        if (OnClose != null)
        {
            OnClose();
        }
    }
}
