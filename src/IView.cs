/*
 * A view component of the MVC layer, found with GetComponent<IView>() on a prefab's root: it names the
 * control it sinks into, and takes the clicks and animation events routed up to it.
 */
using UnityEngine;

public interface IView
{
    System.Type GetSinkControlType();
    bool IsLinked { get; set; }
    IControl GetControl();
    void OnElementClicked(string eventName, GameObject objAnim, GameObject obj);
    void OnAnimationEvent(string eventName, GameObject obj);
}
