// Stand-in for the Lockstep Framework core, written from the game's calls: the lockstep phases a helper receives
// (from BehaviourHelperManager) and the scene component that passes each phase on to its overridable hook.
using UnityEngine;

namespace Lockstep
{
    public interface ILockstepEventsHandler
    {
        void EarlyInitialize();
        void Initialize();
        void LateInitialize();
        void GameStart();
        void Simulate();
        void LateSimulate();
        void Visualize();
        void Deactivate();
    }

    public abstract class BehaviourHelper : MonoBehaviour, ILockstepEventsHandler
    {
        public virtual ushort ListenInput { get { return 0; } }

        public void EarlyInitialize() { OnEarlyInitialize(); }
        public void Initialize() { }
        public void LateInitialize() { OnLateInitialize(); }
        public void GameStart() { OnGameStart(); }
        public void Simulate() { OnSimulate(); }
        public void LateSimulate() { OnLateSimulate(); }
        public void Visualize() { OnVisualize(); }
        public void Deactivate() { OnDeactivate(); }

        protected virtual void OnEarlyInitialize() { }
        protected virtual void OnLateInitialize() { }
        protected virtual void OnGameStart() { }
        protected virtual void OnSimulate() { }
        protected virtual void OnLateSimulate() { }
        protected virtual void OnVisualize() { }
        protected virtual void OnDeactivate() { }
    }
}
