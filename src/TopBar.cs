/*
 * Top bar with a settable title text and a learn-more button that logs an analytics event, plays a
 * click sound and shows the linked popup element.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using Analytics;

public class TopBar : UIElement
{
    [SerializeField] private Text _topBarText;
    [SerializeField] private Button _learnMoreButton;
    [SerializeField] private UIElement _learnMorePopup;

    public string Text
    {
        get { return _topBarText.text; }
        set { _topBarText.text = value; }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        _learnMoreButton.onClick.AddListener(HandleLearnMoreButton);
    }

    private void HandleLearnMoreButton()
    {
        Flurry.Instance.LogEvent(ProjectConstants.AnalyticsEvents.AboutScreenOpened);
        AudioController.Play("Click");
        // Show does nothing if the popup is already shown.
        _learnMorePopup.Show();
    }
}
