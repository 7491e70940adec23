/*
 * Keeps a live leaderboard of all agents and reports the final standings to the server. On game
 * start it listens for the game-end event, shows the panel and ranks once, and OnLateSimulate
 * ranks again every _duration simulation frames. Rank copies AgentManager.Agents into _rankList,
 * sorts it with RankRule, writes a 1-based nRank and fills the UI rows. At game end it ranks once
 * more, serializes each agent's stats into a ReqBalance sent through RelaySvr, then dispatches
 * GameOver with _rankList as its data, so listeners get the same sorted list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using UnityEngine;

namespace Lockstep
{
    public class RankHelper : BehaviourHelper
    {
        [SerializeField] private GameObject _rankPanel;

        [SerializeField] private RankItemHandler[] _rankItems;

        /// <summary>
        /// Counted in simulation frames; a rank runs each time _time reaches this value.
        /// </summary>
        [FrameCount(false)] [SerializeField] private int _duration;

        private int _time;

        /// <summary>
        /// Reused for every rank: it is cleared and refilled each time, so its order always matches
        /// the latest sort.
        /// </summary>
        private readonly List<HeroAgent> _rankList = new List<HeroAgent>();

        private void Awake()
        {
            // Hidden until OnGameStart, so the rows are not shown before the first rank fills
            // them.
            _rankPanel.SetActive(false);
        }

        protected override void OnGameStart()
        {
            EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int) GameGlobalEvent.GameEnd,
                OnGameOver);
            _rankPanel.SetActive(true);
            Rank();
        }

        /// <summary>
        /// Removes the GameEnd listener added in OnGameStart.
        /// </summary>
        protected override void OnDeactivate()
        {
            EventDispatcher<GameGlobalEventManager>.Instance.RemoveEventListener((int) GameGlobalEvent.GameEnd,
                OnGameOver);
        }

        private void OnGameOver(IEvent evt)
        {
            // Ranks again before sending, so the report uses the final stats rather than the last
            // periodic rank.
            Rank();
            SendRankMsg();
            EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int) GameGlobalEvent.GameOver, _rankList);
        }

        private void SendRankMsg()
        {
            var agentManager =
                ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            var localAgent = agentManager.GetLocalAgent() as HeroAgent;
            var req = new ReqBalance();
            // One BalanceInfo per agent in _rankList, in ranked order.
            for (var i = 0; i < _rankList.Count; i++)
            {
                var balanceInfo = new BalanceInfo();
                balanceInfo.nPlayerId = _rankList[i].PlayerId;
                balanceInfo.nRank = _rankList[i].nRank;
                balanceInfo.nScore = _rankList[i].TotalExp;
                balanceInfo.nKilled = _rankList[i].nKilledTarget;
                balanceInfo.nDeath = _rankList[i].nDeath;
                balanceInfo.nContinuousKilled = _rankList[i].nContinuousKilled;
                balanceInfo.nUIN = _rankList[i].PlayerUIN;
                req.reqInfo.Add(balanceInfo);
            }

            var sendMs = new MemoryStream();
            Serializer.Serialize(sendMs, req);
            // GetBuffer returns the stream's whole internal buffer, so the explicit Length limits
            // the send to the serialized bytes.
            RelaySvr.SendMsg(CommandType.E_LS_CMDID_BALANCE_INFO, sendMs.GetBuffer(), (int) sendMs.Length);
        }

        private void Rank()
        {
            var agentManager =
                ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            _rankList.Clear();
            _rankList.AddRange(agentManager.Agents);
            //do ladder.
            _rankList.Sort(RankRule);

            var i = 0;
            for (i = 0; i < _rankList.Count; i++) _rankList[i].nRank = i + 1;
            // Only the first _rankItems.Length agents get a row; i keeps its value for the hiding
            // loop below.
            for (i = 0; i < _rankList.Count && i < _rankItems.Length; i++)
            {
                _rankList[i].nRank = i + 1;
                _rankItems[i].SetHeroInfo(_rankList[i]);
                _rankItems[i].gameObject.SetActive(true);
                // Marks the row belonging to the local player by comparing with GameStateCenter's
                // player id.
                if (_rankList[i].PlayerId == GameStateCenter.Instance.iPlayerID)
                {
                    _rankItems[i].IsSelf = true;
                }
                else
                {
                    _rankItems[i].IsSelf = false;
                }
            }

            // Hides the rows left over when there are fewer agents than rows; for example, with 3
            // agents and 5 rows, rows 3 and 4 are hidden.
            for (; i < _rankItems.Length; i++)
            {
                _rankItems[i].gameObject.SetActive(false);
            }
        }

        protected override void OnLateSimulate()
        {
            // _time resets to 0 after each rank, so with _duration 30 ranks run on frames 30, 60,
            // 90 and so on.
            _time += 1;
            if (_time >= _duration)
            {
                Rank();
                _time = 0;
            }
        }

        /// <summary>
        /// Comparison for List.Sort, where a negative result puts player1 first. It orders by
        /// higher TotalExp, then more kills, then longer kill streak, then lower GlobalID, so the
        /// order stays fixed even when the stats are equal. Example: both have 100 exp, and kills
        /// are 3 against 2, so the result is -1 and player1 ranks higher.
        /// </summary>
        private int RankRule(HeroAgent player1, HeroAgent player2)
        {
            if (player1 == player2)
            {
                return 0;
            }

            if (player1.TotalExp > player2.TotalExp)
            {
                return -1;
            }

            if (player1.TotalExp < player2.TotalExp)
            {
                return 1;
            }

            if (player1.nKilledTarget > player2.nKilledTarget)
            {
                return -1;
            }

            if (player1.nKilledTarget < player2.nKilledTarget)
            {
                return 1;
            }

            if (player1.nContinuousKilled > player2.nContinuousKilled)
            {
                return -1;
            }

            if (player1.nContinuousKilled < player2.nContinuousKilled)
            {
                return 1;
            }

            if (player1.GlobalID < player2.GlobalID)
            {
                return -1;
            }

            if (player1.GlobalID > player2.GlobalID)
            {
                return 1;
            }

            return 0;
        }
    }
}
