/*
 * Runs coroutines on hidden host objects that are created on first use, so code without a
 * MonoBehaviour of its own can still start them. Scene-bound routines go to one host, which is
 * destroyed when its scene unloads and is created again on the next request. Routines that must
 * survive a scene change go to a second host marked DontDestroyOnLoad. Each start returns a
 * ManagedRoutine that pairs the Coroutine with the behaviour running it, because StopCoroutine has
 * to be called on that same behaviour.
 */
using System.Collections;
using UnityEngine;

public static class CorUtility
{
    private static CoroutineObject _sceneSpecificCoroutines;

    private static CoroutineObject SceneSpecificCoroutines
    {
        get
        {
            // Unity's overloaded null test is true for a destroyed host, so after a scene unload a
            // fresh host is built here instead of reusing the dead reference.
            if (!_sceneSpecificCoroutines)
            {
                _sceneSpecificCoroutines = new GameObject().AddComponent<CoroutineObject>();
                _sceneSpecificCoroutines.name = "SceneSpecificCoroutines";
            }
            return _sceneSpecificCoroutines;
        }
    }

    private static CoroutineObject _globalCoroutines;
    private static CoroutineObject GlobalCoroutines
    {
        get
        {
            // This host is marked to persist, so its routines survive a scene load.
            if (!_globalCoroutines)
            {
                _globalCoroutines = new GameObject().AddComponent<CoroutineObject>();
                _globalCoroutines.name = "GlobalCoroutines";
                Object.DontDestroyOnLoad(_globalCoroutines.gameObject);
            }
            return _globalCoroutines;
        }
    }

    /// <summary>
    /// Extension method, so any iterator can call ienum.RunCoroutine(). The default false puts the
    /// routine on the scene-bound host.
    /// </summary>
    public static ManagedRoutine RunCoroutine(this IEnumerator ienum,bool surviveSceneChange = false)
    {
        if(!surviveSceneChange)
            return SceneSpecificCoroutines.RunCoroutine(ienum);
        return GlobalCoroutines.RunCoroutine(ienum);
    }

    /// <summary>
    /// Runs the routine on the given behaviour instead, so it ends when that behaviour's GameObject
    /// is deactivated or destroyed.
    /// </summary>
    public static ManagedRoutine RunCoroutine(this IEnumerator ienum, MonoBehaviour mono)
    {
        return new ManagedRoutine(mono.StartCoroutine(ienum), mono);
    }
}

public class CoroutineObject : MonoBehaviour
{
    public ManagedRoutine RunCoroutine(IEnumerator ienumerator)
    {
        return new ManagedRoutine(StartCoroutine(ienumerator), this); // ManagedRoutine as wrapper instead of just plain Coroutines
    }
}

public class ManagedRoutine
{
    private Coroutine _routine;
    private MonoBehaviour _ownerBehaviour;

    public ManagedRoutine(Coroutine routine, MonoBehaviour owner)
    {
        _routine = routine;
        _ownerBehaviour = owner;
    }

    public void StopRoutine()
    {
        // A destroyed owner compares equal to null, so stopping after its host has gone does
        // nothing.
        if (_ownerBehaviour != null && _routine != null)
            _ownerBehaviour.StopCoroutine(_routine);
    }
}
