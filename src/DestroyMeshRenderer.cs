/*
 * Declares a component class with no members; attaching it adds no behaviour.
 */
using UnityEngine;

public class DestroyMeshRenderer : MonoBehaviour
{
}
