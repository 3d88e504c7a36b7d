/*
 * On Awake, deactivates its GameObject when _hide is set and activates it otherwise.
 */
using UnityEngine;

public class HideOnPlay : MonoBehaviour
{
    [SerializeField] private bool _hide = true;

    private void Awake()
    {
        gameObject.SetActive(!_hide);
    }
}
