/*
 * Player hero agent that adds experience, levels and level-gated passive skills on top of the base
 * agent. AddExp passes gains through listeners, then climbs levels using per-level thresholds from
 * CharacterManager and refreshes stats through OnLevelUp. On death OnKilled takes a share of total
 * experience, scatters part of it as pickup items around the body through CreateDropExp and hands
 * a fraction to the killer. On rebirth the level stats are reapplied and RecalculateLevel derives
 * the level from the reduced total, unwinding passive skills above it. Skills are recorded per
 * level slot in _ObtainedPassiveSkills, one ID per level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Lockstep
{
    public class HeroAgent : LSAgent
    {
        /// <summary>
        /// Level counted from 1; Initialize starts it at 1, and AddExp or RecalculateLevel move it.
        /// </summary>
        protected int _level;
        private int _maxLevel;
        /// <summary>
        /// Experience gained toward the next level only, since each threshold reached is
        /// subtracted; _TotalExp keeps the running sum that the death penalty and RecalculateLevel
        /// work from.
        /// </summary>
        private int _ExpOfLevel;
        private int _TotalExp;
        /// <summary>
        /// Frame count used as the duration of the buff added under id 2 when this hero dies.
        /// </summary>
        [SerializeField][FrameCount] protected int _rebornTime;
        /// <summary>
        /// One slot per level, indexed by level minus one, holding the skill ID taken at that level
        /// or 0 for none; Initialize sizes it to _maxLevel.
        /// </summary>
        private int[] _ObtainedPassiveSkills;
        /// <summary>
        /// Current kill streak, cleared on death; the public nContinuousKilled keeps the best
        /// streak so far.
        /// </summary>
        private int _nContinuousKilled;

        /// <summary>
        /// One buff instance reused on every death; AddBuff only initializes it when no buff with
        /// id 2 is held.
        /// </summary>
        private RebornBuff buf = new RebornBuff();

        /// <summary>
        /// Hero-only logic event listeners, filled by the RegisterLogicEvent override and called in
        /// registration order.
        /// </summary>
        private List<OnAddExp> OnAddExpListeners = new List<OnAddExp>();
        private List<OnObtainSkill> OnObtainSkillListeners = new List<OnObtainSkill>();
        private List<OnLoseSkill> OnLoseSkillListeners = new List<OnLoseSkill>();
        private List<OnLoseExp> OnLoseExpListeners = new List<OnLoseExp>();

#region LogicEvent
        /// <summary>
        /// The ref amount lets each listener rewrite the experience before it is applied, and the
        /// next listener sees the changed value.
        /// </summary>
        public delegate void OnAddExp(ref int ExpToAdd);
        public delegate void OnObtainSkill(int id);
        public delegate void OnLoseSkill(int id);
        public delegate void OnLoseExp(ref int ExpToLose);
#endregion

        public HeroAgent() : base()
        {
        }

        #region property
        public int PlayerId { get; set; }
        public uint PlayerUIN { get; set; }
        public int Level { get { return _level; } }
        public int MaxLevel { get { return _maxLevel; } }
        public int ExpOfLevel { get { return _ExpOfLevel; } }
        public int TotalExp { get { return _TotalExp; } }
        public int[] ObtainedPassiveSkills { get { return _ObtainedPassiveSkills; } }
        public int nRank { get; set; }
        public int nKilledTarget { get; set; }
        public int nContinuousKilled { get; set; }
        public int nDeath { get; set; }
        #endregion

        /// <summary>
        /// Level stats are applied after base.Initialize because SetProperty looks up data by
        /// _AgentId, which the base sets; the skill slot array is then sized from the character's
        /// max level.
        /// </summary>
        public override void Initialize(int ID, int AgentID, Vector2d position = default(Vector2d), Vector2d rotation = default(Vector2d))
        {
            base.Initialize(ID, AgentID, position, rotation);
            _level = 1;
            SetProperty(_level);
            _maxLevel = CharacterManager.Instance.GetMaxLevel(_AgentId);
            _ObtainedPassiveSkills = new int[_maxLevel];
        }

        #region event handle
        protected override void OnKillAgent(LSAgent target)
        {
            nKilledTarget++;
            _nContinuousKilled++;
            // Keeps the longest streak seen.
            if(_nContinuousKilled > nContinuousKilled)
            {
                nContinuousKilled = _nContinuousKilled;
            }
            _viewEventMgr.DispatchEvent(AgentViewEvent.MasterKilledSomeone, this);
        }

        /// <summary>
        /// Death penalty worked on total experience. With _TotalExp 1000 and no listeners, 300 is
        /// lost, 360 is scattered as items, the attacker gets 60 and 700 remains. _level is left
        /// unchanged here; OnReborn recomputes it from the reduced total.
        /// </summary>
        protected override void OnKilled(LSAgent attacker)
        {
            // BeKilled clears buffs before calling this, so the reborn buff added here survives
            // the death.
            AddBuff(2, _rebornTime, buf);

            int nLostExp = _TotalExp * 30 / 100;
            // Listeners may lower or raise the loss; the drop, the deduction and the attacker's
            // share all use the adjusted value.
            for(int i = 0; i < OnLoseExpListeners.Count; i++)
            {
                OnLoseExpListeners[i](ref nLostExp);
            }
            CreateDropExp(nLostExp);

            _TotalExp = _TotalExp - nLostExp;
            // Integer percentages truncate, e.g. a loss of 7 gives the attacker 1.
            int nExpToAttacker = nLostExp * 20 / 100;
            // A null attacker means no one receives the share; a non-null one is treated as a
            // HeroAgent.
            if (null != attacker)
            {
                (attacker as HeroAgent).AddExp(nExpToAttacker);
            }

            _nContinuousKilled = 0;
            nDeath++;
        }

        /// <summary>
        /// Turns lost experience into pickup items on walkable grid cells around the hero, worth
        /// 120% of the loss in total, less any integer remainder.
        /// </summary>
        public void CreateDropExp(int nLostExp)
        {
            int nExpToDrop = nLostExp * 120 / 100;
            int nMaxNum = 0;
            int nExpOfEach = 0;

            // Below 200 the drop is split into 20-point items, e.g. 150 gives 7 items and the last
            // 10 points are not dropped; from 200 up it is always 10 items, e.g. 360 gives 10
            // items of 36.
            if (nExpToDrop < 200)
            {
                nExpOfEach = 20;
                nMaxNum = nExpToDrop / nExpOfEach;
            }
            else if (nExpToDrop >= 200)
            {
                nMaxNum = 10;
                nExpOfEach = nExpToDrop / nMaxNum;
            }

            GridManager mgrGrid = ManagerContext.GetManager(Managers.GridManager) as GridManager;
            Vector2d heroPosition = Body.Position;
            int gridX = mgrGrid.GetGridX(heroPosition.x);
            int gridY = mgrGrid.GetGridY(heroPosition.y);
            // When the hero stands outside the grid no items are created, though OnKilled still
            // deducts the experience.
            if (!mgrGrid.CheckValid(gridX, gridY))
            {
                return;
            }

            List<GridNode> validGrids = new List<GridNode>();
            // Cells visited per row of the walk; x steps by 2 within a row and y moves by +2 after
            // each row.
            int[] circles = new int[] { 2, 3, 3, 2 }; //walk circle on the grid;
            int nCircle = 0;
            int nWalk = 0;

            // Trace relative to the hero's cell: row -2 visits x -1 and +1, row 0 visits -2, 0 and
            // +2, row +2 visits -2, 0 and +2, and row +4 visits 0 and +2. That makes 10 candidate
            // cells, enough for the at most 10 items, and the walk stops after nMaxNum of them.
            int x = gridX - 1;
            int y = gridY - 2;
            for (int i = 0; i < nMaxNum; i++)
            {
                if (mgrGrid.CheckValid(x, y))
                {
                    GridNode node = mgrGrid.Grids[x, y];
                    // Cells outside the grid or marked unwalkable are skipped, so fewer cells than
                    // items can be kept.
                    if (!node.Unwalkable)
                    {
                        validGrids.Add(node);
                    }
                }

                nWalk++;
                if (nWalk >= circles[nCircle])
                {
                    nWalk = 0;
                    nCircle = (nCircle + 1) % 4;

                    y += 2;
                    switch (nCircle)
                    {
                        case 0:
                        case 3:
                            x = gridX;
                            break;
                        case 1:
                        case 2:
                            x = gridX - 2;
                            break;
                    }
                }
                else
                {
                    x += 2;
                }
            }

            // If no cell was kept, including when nMaxNum is 0, one item goes on the hero's own
            // cell.
            if (validGrids.Count <= 0)
            {
                validGrids.Add(mgrGrid.Grids[gridX, gridY]);
            }

            // Items still owed because cells were skipped. Each kept cell gets one item first and
            // the rest go to cells picked by RandRange, so nMaxNum items are made whenever at
            // least one candidate was kept.
            int nExpLeft = nMaxNum - validGrids.Count;
            ItemManager itemMgr = ManagerContext.GetManager(Managers.ItemManager) as ItemManager;
            for (int i = 0; i < validGrids.Count; i++)
            {
                ExpItem item = itemMgr.CreateItem(ItemType.Exp2Item) as ExpItem;
                long worldX = mgrGrid.GetWorldX(validGrids[i].GridX);
                long worldY = mgrGrid.GetWorldY(validGrids[i].GridY);
                item.Initialize(new Vector3d(worldX, worldY, 0), nExpOfEach);
                item.gameObject.SetActive(true);
            }

            while (nExpLeft > 0)
            {
                int nGrid = RandRange.RangedRandom(0, validGrids.Count);
                ExpItem item = itemMgr.CreateItem(ItemType.Exp2Item) as ExpItem;
                long worldX = mgrGrid.GetWorldX(validGrids[nGrid].GridX);
                long worldY = mgrGrid.GetWorldY(validGrids[nGrid].GridY);
                item.Initialize(new Vector3d(worldX, worldY, 0), nExpOfEach);
                item.gameObject.SetActive(true);

                nExpLeft--;
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds level and progress from _TotalExp alone, using the threshold stored with level
        /// i+1. E.g. thresholds 100 then 150 with a total of 300 give level 3 with 50 experience
        /// toward level 4. The walk stops early when level data is missing.
        /// </summary>
        private void RecalculateLevel()
        {
            int i = 1;
            int tempTotalExp = _TotalExp;
            do
            {
                Character character = CharacterManager.Instance.GetCharacter(_AgentId, i + 1);
                if (character == null)
                {
                    break;
                }

                if (tempTotalExp < character.exp)
                {
                    break;
                }

                tempTotalExp -= character.exp;
                ++i;
            } while (i < MaxLevel);

            _ExpOfLevel = tempTotalExp;
            _level = i;

            // SetProperty rebuilds stats for the new level and zeroes modifiers; LosePassiveSkill
            // then drops skills tied to levels now above it.
            SetProperty(_level);
            LosePassiveSkill();

            _viewEventMgr.DispatchEvent(AgentViewEvent.OnExpChanged, this);
        }

        /// <summary>
        /// Walks skill slots from the top level down to just above the current level. Ability-type
        /// skills lose one ability level per slot and are removed at zero, while other types are
        /// reported to OnLoseSkill listeners. Each handled slot raises OnSkillDeleted and is
        /// cleared.
        /// </summary>
        private void LosePassiveSkill()
        {
            for(int nLevel = _maxLevel; nLevel >= 1 && nLevel > _level; nLevel--)
            {
                if(_ObtainedPassiveSkills[nLevel - 1] == 0)
                {
                }
                else
                {
                    int ID = _ObtainedPassiveSkills[nLevel - 1];
                    PassiveSkillManager mgr = PassiveSkillManager.Instance;
                    // Same data key that ObtainPassiveSkill uses.
                    PassiveSkill skillData = mgr.GetScriptableData(ID * 100 + 1);
                    if(skillData == null)
                    {
                        // Missing data returns from the whole method, leaving the remaining slots
                        // untouched and skipping the Reset pass.
                        return;
                    }

                    if(skillData.Type == PassiveSkillType.Ability)
                    {
                        PassiveAbility ability = FindPassiveAbility(ID);
                        if(null != ability)
                        {
                            int nNewLevel = ability.Level - 1;
                            if(nNewLevel <= 0)
                            {
                                ability.Deactivate();
                                // Unity destroys the component later in the frame, so it can still
                                // be taken out of the list right after.
                                Component.Destroy(ability);
                                RemovePassiveAbility(ability);
                            }
                            else
                            {
                                ability.Level = nNewLevel;
                            }
                        }
                    }
                    else
                    {
                        for(int i = 0; i < OnLoseSkillListeners.Count; i++)
                        {
                            OnLoseSkillListeners[i].Invoke(ID);
                        }
                    }

                    SkillChangeInfo info = new SkillChangeInfo();
                    info.ID = ID;
                    info.Level = nLevel;
                    _viewEventMgr.DispatchEvent(AgentViewEvent.OnSkillDeleted, info);

                    _ObtainedPassiveSkills[nLevel - 1] = 0;
                }
            }

            // Every remaining ability is reset because RecalculateLevel has just called
            // SetProperty, which zeroes modifiers; abilities that track what they added, like the
            // crit one, must forget it so a later level change does not subtract an amount no
            // longer applied.
            for (int i = 0; i < passiveAbilities.Count; i++)
            {
                passiveAbilities[i].Reset();
            }
        }

        /// <summary>
        /// Applies a new level on top of current modifiers: only base values change, and health
        /// gains the rise in the HP base, e.g. 500 to 600 adds 100 health. Missing level data
        /// leaves stats unchanged.
        /// </summary>
        private void OnLevelUp(int level)
        {
            Character character = CharacterManager.Instance.GetCharacter(_AgentId, level);
            if (character == null)
            {
                return;
            }

            _velocity.Base = character.velocity;
            _damage.Base = character.damage;

            long oldMaxHp = _Hp.Base;
            _Hp.Base = character.hp;
            _Hp.AddHealth(character.hp - oldMaxHp);
        }

        /// <summary>
        /// Full stat reset to a level's data: bases come from the table, velocity, damage and crit
        /// modifiers go to 0, the crit base goes to 0 and health is reinitialized. Missing level
        /// data leaves everything as it was.
        /// </summary>
        public void SetProperty(int level)
        {
            Character character = CharacterManager.Instance.GetCharacter(_AgentId, level);
            if (character == null)
            {
                return;
            }

            _velocity.Base = character.velocity;
            _velocity.Modifier = 0L;
            _damage.Base = character.damage;
            _damage.Modifier = 0L;
            _critProp._base = 0L;
            _critProp._modifier = 0L;
            _Hp.Initialize(character.hp);
        }

        /// <summary>
        /// _level still holds the pre-death level here; RecalculateLevel then lowers it to match
        /// the reduced total and applies stats for the result.
        /// </summary>
        protected override void OnReborn(Vector2d position, Vector2d rotation)
        {
            Body.Initialize(position.ToVector3d(0),
                rotation,
                true);
            Body.Setup(this);

            SetProperty(_level);
            RecalculateLevel();
        }


        /// <summary>
        /// Adds experience and climbs as many levels as it covers, each level firing OnLevelUp and
        /// its own view event. E.g. level 1 with 80 of 100 needed plus 50 gives level 2 with 30; if
        /// level 3 needs 150, the loop stops there.
        /// </summary>
        public void AddExp(int ExpAdd)
        {
            // _maxLevel is 0 before Initialize or without level data.
            if (_maxLevel <= 0)
            {
                return;
            }

            // Zero is dropped before listeners run, so they cannot turn it into a gain.
            if (ExpAdd == 0)
            {
                return;
            }           

            for (int i = 0; i < OnAddExpListeners.Count; i++)
            {
                OnAddExpListeners[i](ref ExpAdd);
            }

            _ExpOfLevel += ExpAdd;
            _TotalExp += ExpAdd;

            // At max level the loop is skipped, but experience keeps accumulating.
            while (_level < _maxLevel)
            {
                Character character = CharacterManager.Instance.GetCharacter(_AgentId, _level+1);
                if (_ExpOfLevel >= character.exp)
                {
                    _ExpOfLevel -= character.exp;
                    _level += 1;
                    OnLevelUp(_level);
                    _viewEventMgr.DispatchEvent(AgentViewEvent.OnLevelUp, this);
                }
                else
                {
                    break;
                }
            }
            
            _viewEventMgr.DispatchEvent(AgentViewEvent.OnExpChanged, this);
        }

        /// <summary>
        /// Base events are handled first, and hero-only events go into this class's lists; events
        /// this switch does not list are left to the base.
        /// </summary>
        public override void RegisterLogicEvent<T>(AgentLogicEvent evt, T callback)
        {
            base.RegisterLogicEvent<T>(evt, callback);

            switch(evt)
            {
                case AgentLogicEvent.OnAddExp:
                    OnAddExpListeners.Add(callback as OnAddExp);
                    break;
                case AgentLogicEvent.OnObtainSkill:
                    OnObtainSkillListeners.Add(callback as OnObtainSkill);
                    break;
                case AgentLogicEvent.OnLostExp:
                    OnLoseExpListeners.Add(callback as OnLoseExp);
                    break;
                case AgentLogicEvent.OnLoseSkill:
                    OnLoseSkillListeners.Add(callback as OnLoseSkill);
                    break;
            }
        }

        public override void UnRegisterLogicEvent<T>(AgentLogicEvent evt, T callback)
        {
            base.UnRegisterLogicEvent<T>(evt, callback);

            switch(evt)
            {
                case AgentLogicEvent.OnAddExp:
                    OnAddExpListeners.Remove(callback as OnAddExp);
                    break;
                case AgentLogicEvent.OnObtainSkill:
                    OnObtainSkillListeners.Remove(callback as OnObtainSkill);
                    break;
                case AgentLogicEvent.OnLostExp:
                    OnLoseExpListeners.Remove(callback as OnLoseExp);
                    break;
                case AgentLogicEvent.OnLoseSkill:
                    OnLoseSkillListeners.Remove(callback as OnLoseSkill);
                    break;
            }
        }

        /// <summary>
        /// Records a skill picked for a level slot. It needs a level from 1 to _maxLevel, an empty
        /// slot, a level the hero has reached, and existing skill data. Ability-type skills are
        /// only taken at odd levels and other types only at even ones; a mismatch returns without
        /// recording.
        /// </summary>
        public void ObtainPassiveSkill(int ID, int nObtainLevel)
        {
            if (nObtainLevel < 1 || nObtainLevel > _maxLevel)
            {
                return;
            }

            if (_ObtainedPassiveSkills[nObtainLevel-1] != 0)
            {
                return;
            }

            if(nObtainLevel > _level)
            {
                return;
            }

            PassiveSkillManager mgr = PassiveSkillManager.Instance;
            PassiveSkill skillData = mgr.GetScriptableData(ID * 100 + 1);
            if(skillData == null)
            {
                return;
            }

            if(skillData.Type == PassiveSkillType.Ability)
            {
                if(nObtainLevel % 2 == 0)
                {
                    return;
                }

                PassiveAbility ability = FindPassiveAbility(ID);
                if(null == ability)
                {
                    // The first pick adds the component, and later picks of the same ID at other
                    // odd levels raise its level, e.g. picks at levels 1 and 3 give ability level
                    // 2. LosePassiveSkill undoes one level per lost slot.
                    AddPassiveAbility(ID);
                }
                else
                {
                    ability.Level += 1;
                    ability.LevelUp();
                }
            }
            else
            {
                if (nObtainLevel % 2 != 0)
                {
                    return; 
                }

                for(int i = 0; i < OnObtainSkillListeners.Count; i++)
                {
                    OnObtainSkillListeners[i].Invoke(ID);
                }
            }

            _ObtainedPassiveSkills[nObtainLevel - 1] = ID;

            SkillChangeInfo info = new SkillChangeInfo();
            info.ID = ID;
            info.Level = nObtainLevel;
            _viewEventMgr.DispatchEvent(AgentViewEvent.OnSkillObtained, info);
        }

        /// <summary>
        /// Linear scan returning the first ability with the ID, or null.
        /// </summary>
        public PassiveAbility FindPassiveAbility(int ID)
        {
            for(int i = 0; i < passiveAbilities.Count; i++)
            {
                if(passiveAbilities[i].ID == ID)
                {
                    return passiveAbilities[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a passive ID to its component type, and an unknown ID adds nothing. The component
        /// joins the list and is set up before Initialize(ID) runs.
        /// </summary>
        private void AddPassiveAbility(int ID)
        {
            PassiveAbility ability = null;
            switch (ID)
            {
                case (int)PassiveAbilitiesID.IncreaseHP:
                    ability = gameObject.AddComponent<IncreaseHPAbility>();
                    break;
                case (int)PassiveAbilitiesID.RecoverHpWhenMotionless:
                    ability = gameObject.AddComponent<RecoverHpWhenMotionless>();
                    break;
                case (int)PassiveAbilitiesID.RunFaster:
                    ability = gameObject.AddComponent<RunFasterAbility>();
                    break;
                case (int)PassiveAbilitiesID.AttackStun:
                    ability = gameObject.AddComponent<StunAbility>();
                    break;
                case (int)PassiveAbilitiesID.IncreaseExp:
                    ability = gameObject.AddComponent<IncreaseExp>();
                    break;
                case (int)PassiveAbilitiesID.VampiricAura:
                    ability = gameObject.AddComponent<VampiricAuraAbility>();
                    break;
                case (int)PassiveAbilitiesID.ReduceLoseOfExpWhenDead:
                    ability = gameObject.AddComponent<ReduceLoseOfExpWhenDeadAbility>();
                    break;
                case (int)PassiveAbilitiesID.IncreaseAttack:
                    ability = gameObject.AddComponent<IncreaseAttackAbility>();
                    break;
                case (int)PassiveAbilitiesID.IncreaseSpeedWhenKill:
                    ability = gameObject.AddComponent<IncreaseSpeedWhenKill>();
                    break;
                case (int)PassiveAbilitiesID.AttackCrit:
                    ability = gameObject.AddComponent<AttackCritAbility>();
                    break;
            }

            if(null != ability)
            {
                AddPassiveAbility(ability);
                ability.Initialize(ID);
            }
        }

    }
}
