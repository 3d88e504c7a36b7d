/*
 * Base panel that tracks a shown flag and runs Show or Hide only on a real change. Show sets the
 * flag, runs ShowMethod, fires OnShowEvent and then OnShow. Hide runs OnHide and fires OnHideEvent
 * before HideMethod, which by default deactivates the object.
 */
using UnityEngine;

public class UIElement : MonoBehaviour
{
    public event System.Action OnHideEvent;
    public event System.Action OnShowEvent;

    [SerializeField] protected bool _isShown = false;
    [SerializeField] private bool _reappearOnReenable = true;

    public bool IsShown
    {
        get { return _isShown; }
    }

    private void Awake()
    {
        OnAwake();
    }

    /// <summary>
    /// A panel disabled while shown keeps its flag, so re-enabling clears the flag to let Show run
    /// again.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (_isShown && _reappearOnReenable)
        {
            _isShown = false;
            Show();
        }
    }

    /// <summary>
    /// Runs on every disable, whether shown or not, and leaves _isShown unchanged.
    /// </summary>
    protected virtual void OnDisable()
    {
        OnHide();

        if (OnHideEvent != null)
        {
            OnHideEvent();
        }
    }

    public void Show()
    {
        if (_isShown) return;

        _isShown = true;
        ShowMethod();

        if (OnShowEvent != null)
        {
            OnShowEvent();
        }

        OnShow();
    }

    public void Hide()
    {
        if (!_isShown) return;

        _isShown = false;
        OnHide();

        if (OnHideEvent != null)
        {
            OnHideEvent();
        }

        HideMethod();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnShow()
    {
    }

    protected virtual void OnHide()
    {
    }

    protected virtual void ShowMethod()
    {
        gameObject.SetActive(true);
    }

    protected virtual void HideMethod()
    {
        gameObject.SetActive(false);
    }
}
