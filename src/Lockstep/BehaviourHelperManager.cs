/*
 * Holds the behaviour helpers and passes each lockstep phase on to them in list order. Setup
 * creates the list, and EarlyInitialize adds the given helpers and early-initializes the whole
 * list. The later phases loop over every entry, and Deactivate deactivates them all and empties
 * the list. Helpers added or removed between phases are initialized or deactivated at once.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Lockstep
{
    public class BehaviourHelperManager : LockstepComponent
    {
        FastCollections.FastList<ILockstepEventsHandler> Helpers;
        bool _initialized;

        /// <summary>
        /// Setup must run before any other method here, because all of them use Helpers.
        /// </summary>
        public void Setup()
        {
            Helpers = new FastCollections.FastList<ILockstepEventsHandler>();
        }

        /// <summary>
        /// Any helper added through AddBehaviourHelper before this call is in the list too, so it
        /// also gets EarlyInitialize.
        /// </summary>
        public void EarlyInitialize(BehaviourHelper[] helpers)
        {
            Helpers.AddRange(helpers);
            for (int i = 0; i < Helpers.Count; i++)
            {
                Helpers[i].EarlyInitialize();
            }
        }

        public void Initialize()
        {
            for (int i = 0; i < Helpers.Count; i++)
            {
                Helpers[i].Initialize();
            }
            _initialized = true;

        }

        public void LateInitialize()
        {
            for (int i = 0; i < Helpers.Count; i++)
            {
                Helpers[i].LateInitialize();
            }
        }

        public void GameStart()
        {
            for (int i = 0; i < Helpers.Count; i++)
            {
                Helpers[i].GameStart();
            }

        }

        public void Simulate()
        {
            for (int i = 0; i < Helpers.Count; i++)
            {
                ILockstepEventsHandler helper = Helpers[i];
                helper.Simulate();
                if (i < Helpers.Count && Helpers[i] != helper) i--;
            }

        }

        public void LateSimulate()
        {
            for (int i = 0; i < Helpers.Count; i++)
            {
                Helpers[i].LateSimulate();
            }

        }

        public void Visualize()
        {
            for (int i = 0; i < Helpers.Count; i++)
            {
                Helpers[i].Visualize();
            }
        }

        public void Deactivate()
        {
            for (int i = 0; i < Helpers.Count; i++)
            {
                Helpers[i].Deactivate();
            }
            Helpers.Clear();
        }

        public void AddBehaviourHelper(ILockstepEventsHandler helper)
        {
            Helpers.Add(helper);
            // A helper added this way gets only Initialize, and only once the Initialize phase has
            // run (before it, that phase initializes it); EarlyInitialize, LateInitialize and
            // GameStart are not called for it.
            if (_initialized)
            {
                helper.Initialize();
            }
        }

        public void RemoveBehaviourHelper(ILockstepEventsHandler helper)
        {
            Helpers.Remove(helper);
            helper.Deactivate();
        }
    }
}
