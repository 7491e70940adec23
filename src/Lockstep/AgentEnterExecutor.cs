/*
 * Handles a join command by spawning a hero. It picks a random free grid cell as the spawn point,
 * or the zero position when none is free, and faces the hero up. It creates the hero from the
 * command's seat, player, hero, UIN and nick name, and registers it with AgentManager. Players
 * whose UIN falls in the AI range get a BaseAILogic component. Creation is announced with the
 * OnCreateAgent event, which GameMainCamera uses to find the local agent.
 */
using UnityEngine;

namespace Lockstep
{
    public class AgentEnterExecutor : CommandExecutor
    {
        // 这区间内的uin为AI在内部UI中的白名单，alpha发布用
        private const uint MaxUINForAI = 30000;
        /// <summary>
        /// Lower bound is included and upper bound excluded: UIN 20000 gets AI, 30000 does not.
        /// </summary>
        private const uint MinUINForAI = 20000;
        protected override void OnExecuteCommand(FrameAction Action)
        {
            var command = Action.com.joinGameCom;
            var AgentManager =
                ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            var BehaviourHelperManager = ManagerContext.GetManager(Managers.BehaviourHelperManager) as BehaviourHelperManager;
            var GridManager = ManagerContext.GetManager(Managers.GridManager) as GridManager;
            var availableGridCount = GridManager.AvailableGridsCount;
            var pos = new Vector2d();
            var dir = Vector2d.up;

            if (availableGridCount > 0)
            {
                var randomIndex = RandRange.RangedRandom(0, availableGridCount);
                var grid = GridManager.AvailableGrids[randomIndex];

                pos.x = GridManager.GetWorldX(grid.GridX);
                pos.y = GridManager.GetWorldY(grid.GridY);
            }

            // 固定的SeatId
            var _seatId = Action.playerId;
            // The frame action's playerId serves as the seat id, while command.playerId is passed
            // separately as the player id.
            var _heroId = command.heroId;
            var _playerId = command.playerId;
            var _playerUIN = command.playerUIN;
            var _nickName = command.nickName;

            Log.Debug("OnExecuteCommandUserEnter seatID:" + _seatId+ " playerId:" + _playerId +" playerUIN:"+_playerUIN);

            var heroAgent = AgentManager.CreateHero(_seatId, _playerId, _heroId, _playerUIN, _nickName, pos, dir);
            if (null != heroAgent)
            {
                AgentManager.AddAgent(heroAgent as HeroAgent);

                // 内部UIN在[20000, 30000)的范围内的保留给AI
                if (_playerUIN < MaxUINForAI && _playerUIN >= MinUINForAI)
                {
                    var ai = heroAgent.gameObject.AddComponent<BaseAILogic>();
                    ai.Initialize(heroAgent);
                }

                // Dispatched only after AddAgent, so listeners can already reach the new agent
                // through AgentManager.
                EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int) GameGlobalEvent.OnCreateAgent,
                    heroAgent);
            }
            else
            {
                Log.Debug("Create Agent error:" + _heroId);
            }
        }
    }
}
