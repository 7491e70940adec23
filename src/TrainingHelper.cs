/*
 * At game end, finds the agent with the highest TotalExp and then quits the application. The
 * search keeps the first agent among equal totals. No agent is chosen when every total is zero or
 * below, because maxExp starts at 0 and only a strictly greater value replaces it.
 */
using Lockstep;
using UnityEngine;

public class TrainingHelper : MonoBehaviour
{
    public void Awake()
    {
        EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int) GameGlobalEvent.GameEnd,
            OnGameOver);
    }

    public void OnGameOver(IEvent evt)
    {
        var agentManager = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
        var heroAgents = agentManager.Agents;
        var count = heroAgents.Count;

        HeroAgent heroAgentWithMaxExp = null;
        long maxExp = 0;
        for (var i = 0; i < count; i++)
        {
            if (heroAgents[i].TotalExp > maxExp)
            {
                maxExp = heroAgents[i].TotalExp;
                heroAgentWithMaxExp = heroAgents[i];
            }
        }

        if (heroAgentWithMaxExp != null)
        {
            var script = heroAgentWithMaxExp.gameObject.GetComponent<BaseAILogic>();
        }


        Application.Quit();
    }
}
