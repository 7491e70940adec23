/*
 * Registry of hero agents for the battle. Setup preloads every model and player prefab listed in
 * the character data. CreateHero builds a hero from those prefabs and initializes its logic agent
 * and view helpers. AddAgent records the hero by GlobalID in a hashtable and in an ordered list,
 * and remembers it as the local agent when its ID matches LocalAgentId. Simulate and LateSimulate
 * walk the list in insertion order, and AgentExit removes an agent from both collections and
 * destroys it. LocalAgentId must be set before the local hero is added, otherwise GetLocalAgent
 * returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lockstep;

namespace Lockstep
{
    public class AgentManager : LockstepComponent
    {
        /// <summary>
        /// Lookup by GlobalID, holding the same agents as _cachedAgentsList.
        /// </summary>
        private Hashtable _cachedAgents;
        private int _nLocalAgentId;
        private HeroAgent _cachedLocalAgent;
        /// <summary>
        /// The same agents in insertion order; this order sets the order of the Simulate and
        /// LateSimulate calls in each step.
        /// </summary>
        private List<HeroAgent> _cachedAgentsList;
        private CharacterManager manager;

        public List<HeroAgent> Agents
        {
            get
            {
                return _cachedAgentsList;
            }
        }

        public int LocalAgentId
        {
            get
            {
                return _nLocalAgentId;
            }

            set
            {
                _nLocalAgentId = value;
            }
        }

        #region 接口函数

        /// <summary>
        /// Must run before AddAgent, because it creates both collections.
        /// </summary>
        public void Setup()
        {
            _cachedAgents = new Hashtable();
            _cachedAgentsList = new List<HeroAgent>();
            //NOTE:从Character表里整理所有的Prefab，一次性预加载进来，省得分帧分批次，卡顿现象
            manager = ResourcesManager.GetCharacterManager();
            // Every character row loads two prefabs, a model and a player prefab, so for example
            // three rows load six prefabs.
            for (int i = 0; i < manager.Datas.Length; i++)
            {
                ResourcesManager.ResourcesLoad(manager.Datas[i].modePrefab);
                ResourcesManager.ResourcesLoad(manager.Datas[i].playerPrefab);
            }

        }

        public void Initialize()
        {
        }

        public void LateInitialize()
        {
        }

        /// <summary>
        /// Only the hashtable is cleared and set to null; AddAgent needs Setup to run again before
        /// it can be used.
        /// </summary>
        public void Deactivate()
        {
            _cachedAgents.Clear();
            _cachedAgents = null;
        }

        #endregion 接口函数

        public void AddAgent(HeroAgent agent)
        {
            // Hashtable.Add throws on a duplicate key, so each GlobalID can be added only once.
            _cachedAgents.Add(agent.GlobalID, agent);
            _cachedAgentsList.Add(agent);
            if (agent.GlobalID == _nLocalAgentId)
            {
                _cachedLocalAgent = agent;
            }
        }

        public LSAgent GetAgent(int id)
        {
            // Returns null for an unknown ID instead of throwing.
            if (_cachedAgents.Contains(id))
            {
                return _cachedAgents[id] as LSAgent;
            }

            return null;
        }

        public LSAgent GetLocalAgent()
        {
            return _cachedLocalAgent;
        }

        public void Simulate()
        {
            for (int i = 0; i < _cachedAgentsList.Count; i++)
            {
                _cachedAgentsList[i].Simulate();
            }
        }

        public void LateSimulate()
        {
            for (int i = 0; i < _cachedAgentsList.Count; i++)
            {
                _cachedAgentsList[i].LateSimulate();
            }
        }
        #region 创建角色
        public LSAgent CreateHero(int seatId, int playerId, int heroId, uint uin, string name, Vector2d position,
            Vector2d rotation)
        {
            // Heroes are always built from the Bronze rank entry; an unknown heroId creates
            // nothing and returns null.
            Character data = manager.GetCharacter(heroId, (int)Rank.Bronze);
            if (data != null)
            {
                GameObject HeroResource = GameObject.Instantiate(ResourcesManager.ResourcesLoad(data.modePrefab)) as GameObject;
                GameObject playerObj = GameObject.Instantiate(ResourcesManager.ResourcesLoad(data.playerPrefab)) as GameObject;
                // The model becomes a child of the player object at zero offset and zero rotation,
                // so it follows the player's transform.
                HeroResource.transform.parent = playerObj.transform;
                HeroResource.transform.localPosition = Vector3.zero;
                HeroResource.transform.localRotation = Quaternion.identity;

                //逻辑Agent Component 添加到playerObj 上
                HeroAgent agent = playerObj.GetComponent<LSAgent>() as HeroAgent;

                playerObj.name = name;
                agent.AgentName = name;
                // Initialize runs before PlayerId and PlayerUIN are assigned.
                agent.Initialize(seatId, heroId, position, rotation);
                agent.PlayerId = playerId;
                agent.PlayerUIN = uin;
                //初始化动画
                HeroResource.GetComponent<AgentAnimationControler>().Initialize(agent);


                AnimatorAudioPlayer audioPlayer = HeroResource.GetComponent<AnimatorAudioPlayer>();
                if (audioPlayer != null)
                {
                    audioPlayer.Initial(heroId.ToString(), agent);
                }


                // Every EffectControler on the model is initialized with the agent, not only the
                // first one.
                EffectControler[] effCtrl = HeroResource.GetComponents<EffectControler>();
                if (effCtrl != null && effCtrl.Length > 0)
                {
                    for (int i = 0; i < effCtrl.Length; i++)
                    {
                        effCtrl[i].Initialize(agent);
                    }
                }

			
			

                HitEffectController hitEffctCtrl = HeroResource.GetComponent<HitEffectController>();
                if (null != hitEffctCtrl)
                {
                    hitEffctCtrl.Initialize(agent);
                }

                // The agent is not registered here; AddAgent does that.
                return agent;
            }

            return null;
        }
        #endregion
        public void AgentExit(int playerId)
        {
            // The table is keyed by GlobalID, so playerId is used here as the GlobalID lookup key.
            HeroAgent agent = GetAgent(playerId) as HeroAgent;
            if (agent != null)
            {
                // The body is deactivated and the agent is removed from both collections before
                // its object is destroyed.
                agent.Body.Deactivate();
                _cachedAgents.Remove(playerId);
                _cachedAgentsList.Remove(agent);
                GameObject.Destroy(agent.gameObject);
            }

        }
    }
}
