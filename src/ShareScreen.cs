/*
 * Dialog that shows a captured screenshot and has a share button, which plays a click and raises
 * OnShareButton.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class ShareScreen : ClosableDialog
{
    public event Action OnShareButton;

    [SerializeField] private Image _screenshotPopupImage;
    [SerializeField] private Button _shareBttn;

    protected override void OnAwake()
    {
        base.OnAwake();
        _shareBttn.onClick.AddListener(HandleShareButton);
    }

    public void SetScreenshot(Sprite sprite)
    {
        _screenshotPopupImage.sprite = sprite;
        // Width comes from the image's current height scaled by the screen aspect; for example,
        // height 800 on a 1080x1920 screen gives 800/1920*1080 = 450.
        _screenshotPopupImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _screenshotPopupImage.rectTransform.rect.height / Screen.height * Screen.width);
    }

    private void HandleShareButton()
    {
        AudioController.Play("Click");
        if (OnShareButton != null)
            OnShareButton();
    }
}
