/// <summary>
/// Popup experience state whose show and hide methods are overridden to do nothing.
/// </summary>
public class RoboticArmsExperience : ExperienceStateWithPopup
{
    protected override void HideMethod()
    {
    }

    protected override void ShowMethod()
    {
    }
}
