/*
 * Static registry that holds one instance of each lockstep manager in an array indexed by the
 * Managers enum. Setup creates every manager and then calls Setup on each. Initialize,
 * LateInitialize and Deactive walk the array in index order, so each phase finishes for all
 * managers before the next phase starts. GetManager is meaningful only after Setup, and after
 * Deactive it returns null.
 */
using UnityEngine;

namespace Lockstep
{
    public static class ManagerContext
    {

        public static void Setup()
        {
            CreateManager(new LockstepManager(), Managers.LockstepManager);
            CreateManager(new PhysicsManager(), Managers.PhysicsManager);
            CreateManager(new FrameManager(), Managers.FrameManager);
            CreateManager(new GridManager(), Managers.GridManager);
            CreateManager(new Partition(), Managers.Partition);
            CreateManager(new BehaviourHelperManager(), Managers.BehaviourHelperManager);
            CreateManager(new AgentManager(), Managers.AgentManager);
            CreateManager(new HudManager(), Managers.HudManager);
            CreateManager(new ProjectileManager(), Managers.ProjectileManager);
            CreateManager(new MagicFieldManager(), Managers.MagicFieldManager);
            CreateManager(new CoreTimerManager(), Managers.CoreTimerManager);
            CreateManager(new CommandManager(), Managers.CommandManager);
            CreateManager(new ItemManager(), Managers.ItemManager);
            CreateManager(new DamageTextManager(), Managers.DamageTextManager);

            // Setup runs in array index order, not in the order of the CreateManager calls above.
            for (int i = 0; i < ManagerObjects.Length; i++)
            {
                ManagerObjects[i].Setup();
            }
        }

        public static void Initialize()
        {
            for (int i = 0; i < ManagerObjects.Length; i++)
            {
                ManagerObjects[i].Initialize();
            }
        }

        public static void LateInitialize()
        {
            for (int i = 0; i < ManagerObjects.Length; i++)
            {
                ManagerObjects[i].LateInitialize();
            }
        }

        public static void Deactive()
        {
            for (int i = 0; i < ManagerObjects.Length; i++)
            {
                ManagerObjects[i].Deactivate();
                // Clearing the slot means GetManager returns null after deactivation, until Setup
                // fills the array again.
                ManagerObjects[i] = null;
            }
        }

        public static LockstepComponent GetManager(Managers index)
        {
            return ManagerObjects[(int)index];
        }

        private static void CreateManager(LockstepComponent component, Managers index)
        {
            ManagerObjects[(int)index] = component;
        }

        /// <summary>
        /// Fourteen slots, matching the fourteen CreateManager calls. An index outside 0 to 13
        /// throws.
        /// </summary>
        private static LockstepComponent[] ManagerObjects = new LockstepComponent[14];
    }

}
