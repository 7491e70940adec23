/*
 * Owns the list of active magic fields and advances each of them once per logic step.
 * CreateMagicField instantiates the prefab at the given resource key. Only when the prefab carries
 * a MagicField component is the field set up and added to the list. Fields remove themselves
 * through EndMagicField when their lifetime ends.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lockstep
{
    public class MagicFieldManager : LockstepComponent
    {
        /// <summary>
        /// Holds only fields that passed the component check in CreateMagicField; entries leave
        /// through EndMagicField.
        /// </summary>
        private List<MagicField> _cachedMgicFields = new List<MagicField>();

        public void Setup()
        { }

        public void Initialize()
        { }

        public void LateInitialize()
        { }

        public void Deactivate()
        { }

        public void Simulate()
        {
            for (int i = _cachedMgicFields.Count - 1; i >= 0; i--)
            {
                _cachedMgicFields[i].Simulate();
            }
        }

        public void EndMagicField(MagicField magic)
        {
            // List.Remove drops the first matching entry and ignores a field that is not in the
            // list.
            _cachedMgicFields.Remove(magic);
        }

        public void CreateMagicField(string key, LSAgent creator, Vector3d position)
        {
            GameObject magicFieldGO = GameObject.Instantiate(ResourcesManager.ResourcesLoad(key)) as GameObject;
            MagicField magicField = magicFieldGO.GetComponent<MagicField>();
            // A prefab without a MagicField component stays instantiated but is never set up or
            // simulated.
            if (null != magicField)
            {
                magicField.Setup(creator, position);
                _cachedMgicFields.Add(magicField);
            }
        }
    }
}
