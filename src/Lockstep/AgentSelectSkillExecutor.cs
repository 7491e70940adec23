/*
 * Grants the command's passive skill id and level to the issuing player's agent. The command is
 * ignored when the agent is missing or is not a HeroAgent.
 */
using UnityEngine;

namespace Lockstep
{
    public class AgentSelectSkillExecutor : CommandExecutor
    {
        protected override void OnExecuteCommand(FrameAction action)
        {
            var agent = AgentManager.GetAgent(action.playerId) as HeroAgent;
            if (null == agent)
            {
                return;
            }

            agent.ObtainPassiveSkill(action.com.SelectSkillCom.id, action.com.SelectSkillCom.level);
        }
    }
}
