/*
 * Panel that marks itself not shown whenever it is enabled. In the editor, OnValidate turns the
 * panel and its title, number and text groups 180° about Y when _mirror is set, and back to 0°
 * when it is not; the number group is optional.
 */
using UnityEngine;

public class VisualizeARUIPanel : UIElementAnimated
{
    [SerializeField] private bool _mirror;
    [SerializeField] private Transform _nrGroup;
    [SerializeField] private Transform _titleGroup;
    [SerializeField] private Transform _textGroup;
    [SerializeField] private Transform _uiMask;

    private void OnEnable()
    {
        _isShown = false;
    }

    private void OnValidate()
    {
        var val = _mirror ? 180 : 0;

        this.transform.localRotation = Quaternion.Euler(0, val, 0);
        _titleGroup.localRotation = Quaternion.Euler(0,val,0);

        if (_nrGroup != null)
            _nrGroup.localRotation = Quaternion.Euler(0, val, 0);

        _textGroup.localRotation = Quaternion.Euler(0, val, 0);
    }
}
