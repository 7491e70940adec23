/*
 * Base for components that each handle one kind of frame command. Setup must run before any
 * command arrives, because it caches the AgentManager that subclasses use. GetExcecuteID returns
 * the serialized command id this executor listens for, and ExecuteCommand forwards to the
 * subclass's OnExecuteCommand.
 */
using UnityEngine;

namespace Lockstep
{
    public abstract class CommandExecutor : MonoBehaviour, ICommandExecutor
    {
        [SerializeField]
        protected CommandID CachedListenComId;
        protected AgentManager AgentManager;

        public void Setup()
        {
            AgentManager = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            OnSetup();
        }

        protected virtual void OnSetup()
        {
        }

        public int GetExcecuteID()
        {
            return (int)CachedListenComId;
        }

        public void ExecuteCommand(FrameAction action)
        {
            OnExecuteCommand(action);
        }

        protected virtual void OnExecuteCommand(FrameAction action)
        {
        }
    }
}
