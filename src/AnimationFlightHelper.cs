/*
 * Fires one of three flight animations at random; integer Random.Range(1,4) excludes 4, giving
 * Flight01 to Flight03.
 */
using System;
using UnityEngine;

public class AnimationFlightHelper : MonoBehaviour {

    [SerializeField]
    private Animator _flightAnimator;
    private string _flightTrigger = "Flight0";

    public void TriggerFlight () {
        _flightAnimator.SetTrigger(_flightTrigger + UnityEngine.Random.Range(1,4));
    }
}
