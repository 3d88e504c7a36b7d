/*
 * On Awake, moves this object under _newParent and sets its local position and its local rotation,
 * given as Euler angles.
 */
using UnityEngine;

public class ChangeParentOnAwake : MonoBehaviour
{
    [SerializeField] private Transform _newParent;
    [SerializeField] private Vector3 _localPosition;
    [SerializeField] private Vector3 _localRotation;

    private void Awake()
    {
        transform.SetParent(_newParent);
        transform.localPosition = _localPosition;
        transform.localRotation = Quaternion.Euler(_localRotation);
    }
}
