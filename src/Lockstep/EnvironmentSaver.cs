/*
 * Abstract component whose public Save, Apply and LateApply each forward to an empty virtual hook,
 * so subclasses override only the phases they need.
 */
using UnityEngine;

namespace Lockstep
{
    public abstract class EnvironmentSaver : MonoBehaviour
    {
        public void Save()
        {
            OnSave();
        }
        protected virtual void OnSave()
        {
        }

        public void Apply()
        {
            OnApply();
        }
        protected virtual void OnApply()
        {
        }

        public void LateApply()
        {
            OnLateApply();
        }
        protected virtual void OnLateApply()
        {
        }
    }
}
