/*
 * Makes the issuing player's agent use its skill; commands for players with no agent are ignored.
 */
using UnityEngine;

namespace Lockstep
{
    public class AgentSkillExecutor : CommandExecutor
    {
        protected override void OnExecuteCommand(FrameAction action)
        {
            var agent = AgentManager.GetAgent(action.playerId);
            if (null == agent)
            {
                return;
            }

            agent.UseSkill();
        }
    }
}
