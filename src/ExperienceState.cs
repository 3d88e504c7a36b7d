/*
 * Base experience state: the bottom bar stays hidden unless a subclass overrides ShowBotBar, and
 * OnFtueClosed is raised through an overridable handler.
 */
using System;
using UnityEngine;

public class ExperienceState : UIElement
{
    public event Action OnFtueClosed;

    public virtual bool ShowBotBar { get { return false; } }

    protected virtual void HandleFtueClosed()
    {
        if(OnFtueClosed != null)
            OnFtueClosed();
    }
}
