/*
 * UnityEvent that passes one bool, marked serializable so it can be set up in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;


[Serializable]
public class BoolEvent : UnityEvent<bool> { }
