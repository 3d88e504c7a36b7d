/*
 * Shows the info panel of whichever tracked bone is nearest the main camera, and scales the bones
 * up while this view is active. Every frame, each panel's parent is moved to its bone's position.
 * ShowVisualizeUI starts a routine that checks for the nearest bone every few frames and swaps
 * panels, keeping each new choice for at least _minDelay seconds. HideVisualizeUI, which also runs
 * on disable, stops the routine, scales the bones back, hides all panels and resets their stored
 * distances.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VisualizePanelsManager : MonoBehaviour
{
    [SerializeField] private VisualizeDetail[] _details;
    private UIElement _currentPanel;

    [SerializeField] private float _scaleDelay = 0.3f;
    [SerializeField] private float _scaleDuration = 0.6f;
    [SerializeField] private float _scaleValue = 2;

    [SerializeField] private float _closeThreshold = 0.1f;

    [SerializeField] private float _minDelay = 0.5f;
    [SerializeField] private float _initialDelay = 1.5f;

    private Coroutine _visualizeUiRoutine;

    private void OnDisable()
    {
        HideVisualizeUI();
    }

    private void Update()
    {
        for (int i = 0; i < _details.Length; i++)
        {
            // Moves the panel's parent rather than the panel, so the panel keeps its own local
            // offset and rotation.
            _details[i].panel.transform.parent.position = _details[i].bone.position;
        }
    }

    public void ShowVisualizeUI()
    {
        // Restarts the polling routine, so two never run at once.
        if (_visualizeUiRoutine != null)
            StopCoroutine(_visualizeUiRoutine);
        _visualizeUiRoutine = StartCoroutine(VisualizeUIRoutine());

        for (int i = 0; i < _details.Length; i++)
        {
            // scaleParent chooses whether the bone itself or its parent is tweened to the larger
            // scale over _scaleDuration.
            if(!_details[i].scaleParent)
                _details[i].bone.transform.DOScale(Vector3.one * _scaleValue, _scaleDuration);
            else
                _details[i].bone.transform.parent.DOScale(Vector3.one * _scaleValue, _scaleDuration);
        }
    }

    public void HideVisualizeUI()
    {
        if (_visualizeUiRoutine != null)
            StopCoroutine(_visualizeUiRoutine);

        for (int i = 0; i < _details.Length; i++)
        {
            if (!_details[i].scaleParent)
                _details[i].bone.transform.DOScale(Vector3.one, _scaleDuration);
            else
                _details[i].bone.transform.parent.DOScale(Vector3.one, _scaleDuration);
            _details[i].panel.Hide();
            // With both distances zeroed, the first tie-break after the next show compares raw
            // distances, so the nearer bone wins.
            _details[i].curDistance = 0;
            _details[i].prevDistance = 0;
        }

        _currentPanel = null;
    }

    private IEnumerator VisualizeUIRoutine()
    {
        while (true)
        {
            var closestEl = GetClosest();
            if (_currentPanel != closestEl)
            {
                if (_currentPanel != null)
                    _currentPanel.Hide();

                _currentPanel = closestEl;

                if (closestEl != null)
                    closestEl.Show();

                // After a swap the choice is kept for _minDelay seconds; the distances are then
                // refreshed, so the next GetClosest measures movement from that moment.
                yield return new WaitForSeconds(_minDelay);

                for (int i = 0; i < _details.Length; i++)
                {
                    _details[i].curDistance = (_details[i].bone.position - Camera.main.transform.position).magnitude;
                }

                yield return null;
            }

            // When nothing changed, the check runs again three frames later.
            yield return null;
            yield return null;
            yield return null;
        }
    }

    private UIElement GetClosest()
    {
        int closest = -1;
        int secondClosest = -1;

        float closestDistance = Mathf.Infinity;
        float secCDistance = Mathf.Infinity;

        for (int i = 0; i < _details.Length; i++)
        {
            var diff = _details[i].bone.position - Camera.main.transform.position;

            // prevDistance keeps the distance from the previous check or the post-swap refresh, so
            // each bone's change since then can be compared.
            _details[i].prevDistance = _details[i].curDistance;
            _details[i].curDistance = diff.magnitude;

            // Finds the two nearest bones in one pass; a new nearest moves the old nearest to
            // second place.
            if (diff.magnitude < closestDistance)
            {
                secCDistance = closestDistance;
                secondClosest = closest;

                closest = i;
                closestDistance = diff.magnitude;
            }
            else if (diff.magnitude < secCDistance)
            {
                secCDistance = diff.magnitude;
                secondClosest = i;
            }
        }

        // closest = second, and side it came from is farther
        if (secCDistance - closestDistance < _closeThreshold)
        {
            if (closest > -1 && secondClosest > -1)
            {
                // In a near-tie, prefers the bone whose distance shrank more. For example, closest
                // 1.00 (prev 1.05, change -0.05) and second 1.05 (prev 1.20, change -0.15) differ
                // by 0.05 < 0.1, and -0.15 < -0.05, so the second bone's panel is returned.
                if(secCDistance - _details[secondClosest].prevDistance < closestDistance - _details[closest].prevDistance)
                    return _details[secondClosest].panel;
                return _details[closest].panel;
            }
        }
                
        // With a single bone secCDistance stays infinite, so the tie branch is skipped and that
        // bone's panel is returned.
        return _details[closest].panel;
    }

    [System.Serializable]
    public class VisualizeDetail
    {
        [SerializeField] public Transform bone;
        [SerializeField] public UIElement panel;

        /// <summary>
        /// Runtime distances to the camera, written by GetClosest and the routine and reset to zero
        /// on hide.
        /// </summary>
        public float prevDistance;
        public float curDistance;
        public bool scaleParent;
    }
}
