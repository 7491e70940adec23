/*
 * A scene object with three internal entry points, Initialize, LateInitialize and Save. Each
 * forwards to a virtual hook that subclasses such as Blocker override, and each hook does nothing
 * by default.
 */
using UnityEngine;

namespace Lockstep
{
    public class EnvironmentObject : MonoBehaviour
    {
        internal void Initialize()
        {
            OnInitialize();
        }
        protected virtual void OnInitialize()
        { }

        internal void LateInitialize()
        {
            OnLateInitialize();
        }
        protected virtual void OnLateInitialize()
        { }

        internal void Save()
        {
            OnSave();
        }
        protected virtual void OnSave()
        { }
    }
}
