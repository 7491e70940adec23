/*
 * Runs an attack command: looks up the agent for the command's player and attacks in the command's
 * direction with x and y swapped, the same swap AgentMoveExecutor uses.
 */
using UnityEngine;

namespace Lockstep
{
    public class AgentAttackExecutor : CommandExecutor
    {
        protected override void OnExecuteCommand(FrameAction action)
        {
            var attackCom = action.com.attackCom;
            var agent = AgentManager.GetAgent(action.playerId);
            if (null != agent)
            {
                var direction = new Vector2d();
                direction.x = attackCom.Direction.y;
                direction.y = attackCom.Direction.x;
                agent.Attack(direction);
            }
        }
    }
}
