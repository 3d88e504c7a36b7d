/*
 * Swaps every listed renderer between opaque and transparent materials. Both material arrays are
 * index-matched to _renderers and must each be at least as long.
 */
using UnityEngine;

public class PumpMaterialSwitcher : MonoBehaviour {

    public enum TranspState
    {
        On,
        Off
    }

    [SerializeField]
    private MeshRenderer[] _renderers;
    [SerializeField]
    private Material[] _opaqueMaterials;
    [SerializeField]
    private Material[] _transparentMaterials;

    public void SetTransparency (TranspState state) {
        Material[] toSetFrom;
        if (state == TranspState.On) {
            toSetFrom = _transparentMaterials;
        } else {
            toSetFrom = _opaqueMaterials;
        }
        for (int i = 0; i < _renderers.Length; i++) {
            // Assigning sharedMaterial does not create a per-renderer material instance.
            _renderers[i].sharedMaterial = toSetFrom[i];
        }
    }
}
