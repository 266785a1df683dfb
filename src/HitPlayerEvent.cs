/*
 * A UnityEvent whose listeners receive a PlayerControllerPrototype.
 */
using UnityEngine;
using UnityEngine.Events;

public class HitPlayerEvent : UnityEvent<PlayerControllerPrototype> {
    
}
