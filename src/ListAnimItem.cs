/*
 * Serialized entry mapping an event name to an Animation clip name.
 */
using UnityEngine;
using System;

[Serializable]
public class ListAnimItem
{
    public string eventName;
    public string animName;
    public bool bSerial;
    public bool bFixEndEvent;

    public ListAnimItem()
    {
        
    }
}
