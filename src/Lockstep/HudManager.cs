/*
 * Creates, moves and removes overhead life bars in response to global agent events. Setup
 * subscribes to agent creation and agent kills. Creation instantiates a widget for each agent and
 * keeps it in a list, LateVisualize makes every listed widget follow its anchor, and a kill event
 * tears down that agent's widget.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lockstep
{
    public class HudManager : LockstepComponent
    {
        List<AgentLifeBar> _agentsLifeBar = new List<AgentLifeBar>();

        public void Setup()
        {
            EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener(GameGlobalEvents.AgentCreated, OnCreateAgent);
            EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener(GameGlobalEvents.AgentKilled, OnAgentExit);
        }

        public void Initialize()
        {
        }

        public void LateInitialize()
        {

        }

        public void Deactivate()
        {

        }
        public void LateVisualize() {
            for (int i = 0; i < _agentsLifeBar.Count; i++)
            {
                _agentsLifeBar[i].LateVisualize();
            }
        }
        void OnCreateAgent(IEvent evt)
        {
            LSAgent agent = evt.data as LSAgent;
            var agentMgr = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            GameObject go;
            // The local player's agent gets the HUD_player01 prefab and every other agent gets
            // HUD_player02; the widget is anchored to the body's LiftBarPoint child.
            if (agent.GlobalID == agentMgr.LocalAgentId)
            {
                go = Object.Instantiate(Resources.Load("HUD_player01")) as GameObject;
            }
            else {
                go = Object.Instantiate(Resources.Load("HUD_player02")) as GameObject;
            }
            AgentLifeBar life = go.GetComponent<AgentLifeBar>();
            if (null != life)
            {
                var anchor = agent.UnityBody.gameObject.transform.Find("LiftBarPoint");
                life.Initialize(agent, anchor);
            }
            _agentsLifeBar.Add(life);
        }

        void OnAgentExit(IEvent evt)
        {
            // The kill event carries the agent's GlobalID. Only the first matching widget is
            // removed, after its agent listeners are taken off; an unknown id does nothing.
            int id = (int)evt.data;
            AgentLifeBar lifeBarToRemove = null;
            for (int i = 0; i < _agentsLifeBar.Count; i++)
            {
                if (_agentsLifeBar[i]._agent.GlobalID == id)
                {
                    lifeBarToRemove = _agentsLifeBar[i];
                    break;
                }
            }
            if (null != lifeBarToRemove)
            {
                lifeBarToRemove.UnInitialize();
                _agentsLifeBar.Remove(lifeBarToRemove);
                Object.Destroy(lifeBarToRemove.gameObject);
            }
        }
    }
}
