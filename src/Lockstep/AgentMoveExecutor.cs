/*
 * Turns a move command into agent motion: a zero direction stops the agent, and any other
 * direction is passed on with x and y swapped.
 */
using UnityEngine;

namespace Lockstep
{
    public class AgentMoveExecutor : CommandExecutor
    {
        /// <summary>
        /// A single cached vector, overwritten for each command.
        /// </summary>
        private Vector2d CachedMoveDirection = new Vector2d();
        protected override void OnExecuteCommand(FrameAction action)
        {
            var moveCom = action.com.moveCom;
            var agent = AgentManager.GetAgent(action.playerId);
            if (null == agent)
            {
                return;
            }

            // Only an exact (0, 0) stops the agent; for example, (0, 1) moves it with direction
            // (1, 0).
            if (moveCom.Direction.x == 0 && moveCom.Direction.y == 0)
            {
                agent.StopMove();
            }
            else
            {
                CachedMoveDirection.x = moveCom.Direction.y;
                CachedMoveDirection.y = moveCom.Direction.x;
                agent.Move(CachedMoveDirection);
            }
        }
    }
}
