/*
 * Component holding a single public flag, DefaultState, which defaults to true.
 */
using UnityEngine;

public class DefaultProperties : MonoBehaviour
{
    public bool DefaultState=true;
}
