using System.Collections;
using UnityEngine;

/// <summary>
/// Makes this particle system follow a transform. Emission stops while that target is inactive.
/// </summary>
public class CopyTransform : MonoBehaviour
{
    [SerializeField] private Transform _transformToCopy;

    private ParticleSystem _ps;
    private ParticleSystem.EmissionModule _emission;

    /// <summary>
    /// Remembers the last target state, so emission changes only on a transition. It starts as the
    /// emission's own state, so the first Update brings emission in line with the target.
    /// </summary>
    private bool _lastStatus;

    private void Awake()
    {
        _ps = GetComponent<ParticleSystem>();

        _emission = _ps.emission;
        _lastStatus = _emission.enabled;
    }

    private void Update()
    {
        if (_transformToCopy.gameObject.activeInHierarchy)
        {
            transform.position = _transformToCopy.position;
            transform.rotation = _transformToCopy.rotation;

            if (!_lastStatus)
            {
                _lastStatus = true;
                emission = true;
            }
        }
        else if(_lastStatus)
        {
            _lastStatus = false;
            emission = false;
        }
    }

    private bool emission
    {
        set
        {
            StartCoroutine(SetEmission(value));
        }
    }

    /// <summary>
    /// Applied a frame late, presumably after the position update has taken effect.
    /// </summary>
    private IEnumerator SetEmission(bool value)
    {
        yield return null;

        _emission.enabled = value;
    }
}
