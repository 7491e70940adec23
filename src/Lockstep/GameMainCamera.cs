/*
 * Makes the camera follow the local player's agent at a fixed offset. Initialize records the
 * camera's scene position as the offset and listens for agent creation. OnCreateAgent keeps the
 * agent whose GlobalID matches the local agent id, and LateVisualize places the camera at that
 * agent's body position plus the offset.
 */
using UnityEngine;

namespace Lockstep
{
    public class GameMainCamera : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera;

        private Vector3 _offset;

        [SerializeField]
        private LSAgent _agentToFollow;

        public void Initialize()
        {
            // The absolute position is used as the offset, so the camera is placed relative to the
            // world origin. For example, a camera at (0, 10, -10) stays 10 above and 10 behind the
            // agent.
            _offset = _camera.transform.position;

            EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int)GameGlobalEvent.OnCreateAgent, 
            OnCreateAgent);
        }

        private void OnCreateAgent(IEvent evt)
        {
            var agent = evt.data as LSAgent;
            var agentManager =
                ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            if (agent.GlobalID == agentManager.LocalAgentId)
            {
                _agentToFollow = agent;
            }
        }

        public void LateVisualize()
        {
            // Until the local agent is created, the camera keeps its position.
            if (_agentToFollow != null)
            {
                _camera.transform.position = _agentToFollow.Body.PositionalTransform.position + _offset;
            }
        }
    }
}
