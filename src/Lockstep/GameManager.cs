/*
 * Unity component that builds all managers on Awake and forwards per-frame simulate and visualize
 * calls to LockstepManager. Initialize creates the managers through ManagerContext.Setup, then
 * hands over the serialized executors, the main camera and the behaviour helpers, and only then
 * runs the Initialize and LateInitialize phases. OnDestroy deactivates the whole set.
 */
using UnityEngine;

namespace Lockstep
{
    public class GameManager : MonoBehaviour
    {
        protected LockstepManager _LockstepManager;

        [SerializeField]
        private BehaviourHelper[] _helps;

        [SerializeField]
        private CommandExecutor[] _executors;

        protected void Awake()
        {
            Initialize();
        }

        public virtual void Initialize()
        {
            ManagerContext.Setup();

            _LockstepManager = ManagerContext.GetManager(Managers.LockstepManager) as LockstepManager;
            // Executors are registered and Setup before ManagerContext.Initialize runs, so they
            // are ready before any frame can execute.
            _LockstepManager.InitializeExecutors(_executors);

            // A GameMainCamera must be on this same GameObject, because GetComponent otherwise
            // returns null and Initialize throws.
            GameMainCamera MainCamera = GetComponent<GameMainCamera>();
            MainCamera.Initialize();
            _LockstepManager.SetGameMainCamera(MainCamera);

            BehaviourHelperManager BehaviourHelperMgr =
                ManagerContext.GetManager(Managers.BehaviourHelperManager) as BehaviourHelperManager;
            BehaviourHelperMgr.EarlyInitialize(_helps);

            ManagerContext.Initialize();
            ManagerContext.LateInitialize();
            //屏蔽了子弹和agent间碰撞
            Physics2D.IgnoreLayerCollision(0, 1, true);

            //important
            Physics2D.IgnoreLayerCollision(2, 1, true);
        }

        /// <summary>
        /// Returns true when at least one lockstep frame ran during this call.
        /// </summary>
        public bool Simulate(bool simulateAll = false)
        {
            return _LockstepManager.Simulate(simulateAll);
        }

        public void PreSimulate()
        {
            _LockstepManager.PreSimulate();
        }

        public void Visualize()
        {
            _LockstepManager.Visualize();
        }

        protected void LateVisualize()
        {
            _LockstepManager.LateVisualize();
        }


        protected void OnDestroy()
        {
            ManagerContext.Deactive();
        }

    }
}
