/*
 * Adds a menu to the popup experience state. Once the intro dialog has been closed (ShowBotBar),
 * the menu follows the state's show and hide, and closing the dialog while the state is shown
 * brings the menu up.
 */
using UnityEngine;
using UnityEngine.UI;

public class CytropacExperience : ExperienceStateWithPopup
{
    [SerializeField] private UIElement _menu;

    protected override void HandleFtueClosed()
    {
        base.HandleFtueClosed();
        if(_isShown)
            _menu.Show();
    }

    protected override void OnShow()
    {
        base.OnShow();
        if(this.ShowBotBar)
            _menu.Show();
    }

    protected override void OnHide()
    {
        base.OnHide();
        if (this.ShowBotBar)
            _menu.Hide();
    }

    protected override void ShowMethod()
    {
        if (this.ShowBotBar)
            _menu.Show();
    }

    protected override void HideMethod()
    {
        if (this.ShowBotBar)
            _menu.Hide();
    }
}
