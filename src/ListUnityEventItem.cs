/*
 * Serialized pairing of an event name with an inspector-set UnityEvent.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

[Serializable]
public class ListUnityEventItem
{
    public string eventName;
    public UnityEvent eventCallback;
}
