/*
 * Drives one agent with a tick-based state machine of four states: newly born, wandering to pick
 * up items, attacking another agent, and running away. Initialize loads the AI parameters, looks
 * up the partition, grid, physics and agent managers, and hooks OnSimulate to the agent's simulate
 * event, so it must run before the first tick. On each tick OnSimulate tracks attack readiness and
 * passive skills, then usually just continues the current state. Every few ticks it evaluates the
 * Condition methods and switches states through the matching Leave and Enter pair. The conditions
 * also pick the attack and flee targets that the Continue methods act on, while movement follows
 * _path, a list of grid cells from the grid manager's path search, which MoveTo bends around
 * nearby bodies and blocked cells.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lockstep
{
    public class BaseAILogic : MonoBehaviour
    {
        /// <summary>
        /// Highest hero level whose passive skills HandlePassiveSkill has already granted.
        /// </summary>
        private int agentLevel;

        /// <summary>
        /// True while the path still has an entry at pathProgress; MoveByPath drops the path once
        /// its last cell is reached.
        /// </summary>
        private bool bPathUsable
        {
            get
            {
                return _path != null && pathProgress < _path.Length;
            }
        }

        LSAgent _agent;

        public AIParam _AIParam = new AIParam();

        Partition partition;

        GridManager gridManager;

        AgentManager agentManager;

        /// <summary>
        /// Ticks counted since OnSimulate was hooked; the clock for state durations, attack delays
        /// and follow time.
        /// </summary>
        int SimulateCount;

        /// <summary>
        /// Ticks since the last transition check; OnSimulate zeroes it when a check runs.
        /// </summary>
        int SimulateSubCount;

        /// <summary>
        /// SimulateCount at the moment the current state was entered, used to hold wander and
        /// runaway for a minimum number of ticks.
        /// </summary>
        int Simulate_Start;

        PhysicsManager physicsManager;

        /// <summary>
        /// Half-width, in world units, of the square of partition cells searched for items.
        /// </summary>
        long scanRadio = FixedMath.Create(5);

        /// <summary>
        /// Item body chosen by the latest scan; together with _wonder_preTarget it lets
        /// UpdateTargetAndPath keep an existing path when the choice has not changed.
        /// </summary>
        LSBody _wonder_target;

        

        LSBody _wonder_preTarget;

        /// <summary>
        /// Body to flee from, set by the condition checks; GetRunawayPath falls back to the agent's
        /// own body when it is null.
        /// </summary>
        LSBody _runaway_target;

        /// <summary>
        /// Agent body chosen by the attack conditions, stored with its squared distance at the time
        /// of the check, which ContinueAttack compares with the attack range.
        /// </summary>
        LSBody _attack_target;

        long _attack_target_sqrdis;

        /// <summary>
        /// Entry level - 1 holds the skill granted on reaching that level; existing entries are
        /// reused rather than drawn again.
        /// </summary>
        private List<int> PassiveSkillList = new List<int>();

        /// <summary>
        /// Tick of the last strike or of entering attack; ConditionAttack_Wonder leaves attack once
        /// more than Max_FollowTime ticks pass without a strike.
        /// </summary>
        int _lastAttack_time;

        /// <summary>
        /// Grid cells to walk in order, with pathProgress marking the next one; null when there is
        /// nothing to follow.
        /// </summary>
        SimplePathNode[] _path;

        int pathProgress;

        public AIState _aiState;

        string agentName;

        private long Fix_pointSix = (long)(0.6 * FixedMath.One);
        private long Fix_pointTwo = 205;
        private long Fix_pointOne = (long)(0.1 * FixedMath.One);
        //autoChange simulate time
        int SimulateInterval_wonder = 5;
        /// <summary>
        /// Ticks between transition checks for each state; with an interval of 1, attack is
        /// re-evaluated on every tick.
        /// </summary>
        int SimulateInterval_runaway = 5;
        int SimulateInterval_attack = 1;
        //autoChange simulate time[Continue]=SimulateLast;else change state
        int SimulateLast_wonder = 10;
        int SimulateLast_runaway = 10;
        /// <summary>
        /// Half-width of the square searched for a flee cell, and the radius inside which
        /// ConditionRunaway_Attack still counts an agent as a pursuer.
        /// </summary>
        long runawayPathSearchRadio = FixedMath.Create(3);
        /// <summary>
        /// Ticks attack may go without striking before ConditionAttack_Wonder gives up on the
        /// target.
        /// </summary>
        int Max_FollowTime = 40;
        //Determine if the current car will hit on the most.
        long _radioBuffer = 1126;
        //AI Config
        public long AttackRadio = FixedMath.Create(3);
        /// <summary>
        /// Fixed-point health thresholds compared with HealthPercent. Own health must be above the
        /// first to start attacking while wandering. A target's health must be below the second to
        /// turn a flight into an attack. Own health below the third turns an attack into a flight.
        /// </summary>
        long Wondor_Attack_Condition_HPPercent = 614;
        long Runaway_Attack_Condition_HPPercent = 102;
        long Attack_Runaway_Condition_HPPercent = 204;
        //攻击相关 About Attack
        public long AttackEffectRadio = 2048;
        /// <summary>
        /// 攻击方向噪声, 不正负
        /// </summary>
        long AttackDirectionNoise = 8 * (long)(0.0655 * FixedMath.One);
        /// <summary>
        /// Ticks to wait after the agent becomes ready to attack, taken from the parameters.
        /// </summary>
        int nAttackDelay = 0;
        /// <summary>
        /// Tick at which the agent last became ready to attack after a spell of not being ready;
        /// ContinueAttack waits more than nAttackDelay ticks past it.
        /// </summary>
        int nLastAbleToAttackFrame = 0;

        /// <summary>
        /// Readiness seen on the previous recorded tick, used to spot the change from not ready to
        /// ready.
        /// </summary>
        bool bLastAbleToAttack = true;

        /// <summary>
        /// Loads parameters keyed by the agent's id and hands them to the main overload.
        /// </summary>
        public void Initialize(LSAgent agent)
        {
            AIParam _param = new AIParam();
            _param.Load(agent.AgentID);
            Initialize(agent, _param);
        }

        /// <summary>
        /// Loads parameters from the given path and hands them to the main overload.
        /// </summary>
        public void Initialize(LSAgent agent, string path)
        {
            AIParam _param = new AIParam();
            _param.Load(path);
            Initialize(agent, _param);
        }

        /// <summary>
        /// Hooks OnSimulate to the agent's simulate event so the AI runs on the agent's ticks, then
        /// resolves the managers it reads. An AttackRadio of 0 in the parameters means the attack
        /// range is taken from the agent instead.
        /// </summary>
        public void Initialize(LSAgent agent, AIParam param)
        {
            if (agent != null)
            {
                _agent = agent;
                _agent.RegisterLogicEvent<LSAgent.OnSimulateFunction>(AgentLogicEvent.OnSimulate, OnSimulate);
            }
            partition = ManagerContext.GetManager(Managers.Partition) as Partition;
            gridManager = ManagerContext.GetManager(Managers.GridManager) as GridManager;
            physicsManager = ManagerContext.GetManager(Managers.PhysicsManager) as PhysicsManager;
            agentManager = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            _AIParam = param;
            if (_AIParam.AttackRadio == 0)
            {
                AttackEffectRadio = LSAgentUtility.GetAgentAttackRadio(agent, AttackEffectRadio);
            }
            else
            {
                AttackEffectRadio = _AIParam.AttackRadio;
            }
            nAttackDelay = _AIParam.AttackDelay;
            agentName = _agent.AgentName;
        }

        /// <summary>
        /// Grants one passive skill for every level gained since the last call. A level already
        /// recorded in PassiveSkillList reuses its skill. Otherwise, even levels take the hero's
        /// own skill list in order, with level 2 taking entry 0 and level 4 entry 1, while odd
        /// levels draw a random general skill. Going from level 1 to 3 therefore grants hero skill
        /// entry 0 for level 2 and a random general skill for level 3.
        /// </summary>
        private void HandlePassiveSkill()
        {
            int heroLevel = (_agent as HeroAgent).Level;
            if (agentLevel < heroLevel)
            {
                for (int level = agentLevel + 1; level <= heroLevel; level++)
                {
                    if (level <= PassiveSkillList.Count)
                    {
                        (_agent as HeroAgent).ObtainPassiveSkill(PassiveSkillList[level - 1], level);
                        continue;
                    }

                    int skillId = 0;
                    if (level % 2 == 0)
                    {
                        PassiveSkillManager skillManager = PassiveSkillManager.Instance;
                        List<PassiveSkill> heroSkills = skillManager.GetHeroSkills(_agent.AgentID);
                        skillId = heroSkills[(level / 2) - 1].SkillID;
                    }
                    else
                    {

                        PassiveSkillManager skillManager = PassiveSkillManager.Instance;
                        skillId = skillManager.GeneralSkills[RandRange.RangedRandom(0, skillManager.GeneralSkills.Count)].SkillID;
                    }
                    PassiveSkillList.Add(skillId);
                    (_agent as HeroAgent).ObtainPassiveSkill(skillId, level);
                }

            }

            agentLevel = (_agent as HeroAgent).Level;
        }

        /// <summary>
        /// Looks at one partition cell's immovable objects and keeps, through the ref arguments,
        /// the nearest item worth taking. Experience and speed-up items count at any health, and
        /// health items only while the hero is below full health. A minSqrDis of 0 means nothing
        /// has been found yet; invalid cells are ignored.
        /// </summary>
        private void GetMinDisImmovableTarget(int i, int j, ref Vector2d vSelfPostion, ref long minSqrDis, ref LSBody minDisTarget)
        {
            if (partition.CheckValid(i, j))
            {
                var node = partition.GetNode(i, j);
                int count = node.ContainedImmovableObjects.Count;
                for (int index = 0; index < count; index++)
                {
                    int id = node.ContainedImmovableObjects[index];
                    LSBody body = physicsManager.SimObjects[id];
                    if (IsExpItem(body) || IsSpeedUpItem(body) || (IsHPItem(body) && (_agent as HeroAgent).HP.HealthPercent < FixedMath.Create(1)))
                    {
                        long sqrdis = body.Position.SqrDistance(vSelfPostion);
                        if (minSqrDis == 0 || sqrdis < minSqrDis)
                        {
                            minSqrDis = sqrdis;
                            minDisTarget = body;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the nearest wanted item within scanRadio and plans a path to it. With no item and
        /// no usable path, it plans a walk to a random nearby walkable cell instead.
        /// </summary>
        private void UpdateTargetAndPath()
        {
            Vector2d vSelfPos = _agent.Body.Position;
            int iSelfGridX = partition.GetGridX(vSelfPos.x);
            int iSelfGridY = partition.GetGridY(vSelfPos.y);
            int minGridX = partition.GetGridX(vSelfPos.x - scanRadio);
            int maxGridX = partition.GetGridX(vSelfPos.x + scanRadio);
            int minGridY = partition.GetGridY(vSelfPos.y - scanRadio);
            int maxGridY = partition.GetGridY(vSelfPos.y + scanRadio);

            long vSelfWorldPositionX = partition.GetWorldX(iSelfGridX);
            long vSelfWorldPositionY = partition.GetWorldY(iSelfGridY);

            //距离最近一个边界的距离
           long distanceInCurrentGrid = FixedMath.Min(partition.PartitionNodeWidth - FixedMath.Abs(vSelfPos.x - vSelfWorldPositionX), partition.PartitionNodeWidth - FixedMath.Abs(vSelfPos.y - vSelfWorldPositionY));
            // distanceInCurrentGrid starts from the agent's offset from its cell's world position
            // and grows by one node width per finished ring; its square is the early-stop bound
            // tested after each ring.
            long ringDistanceMin2 = FixedMath.Mul(distanceInCurrentGrid, distanceInCurrentGrid);
            bool leftEnd = false;
            bool rightEnd = false;
            bool downEnd = false;
            bool upEnd = false;

            int left = iSelfGridX;
            int right = iSelfGridX;
            int down = iSelfGridY;
            int up = iSelfGridY;
            long sqrDistanceToMin = 0;
            LSBody bodyToMin = null;

            // Scans square rings of cells outward from the agent's cell. Each flag stops one side
            // once it reaches the scan bound: leftEnd for left at minGridX, downEnd for right at
            // maxGridX, rightEnd for up at maxGridY, and upEnd for down at minGridY. The loop ends
            // when all four sides have stopped.
            while (!leftEnd || !rightEnd || !downEnd || !upEnd)
            {
                // These four loops visit only the inner cells of each ring side; the corners are
                // visited below.
                if (!leftEnd)
                {
                    for (int y = down + 1; y < up; y++)
                    {
                        GetMinDisImmovableTarget(left, y, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                    }

                }
                if (!rightEnd)
                {
                    for (int x = left + 1; x < right; x++)
                    {
                        GetMinDisImmovableTarget(x, up, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                    }
                }

                if (!downEnd)
                {
                    for (int y = down + 1; y < up; y++)
                    {
                        GetMinDisImmovableTarget(right, y, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                    }
                }

                if (!upEnd)
                {
                    for (int x = left + 1; x < right; x++)
                    {
                        GetMinDisImmovableTarget(x, down, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                    }
                }

                // The first ring is a single cell. Rings squeezed into one column or one row need
                // their end cells handled separately, so that no cell is visited twice.
                if (left == right && down == up)
                {
                    GetMinDisImmovableTarget(left, down, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                }
                else if (left == right)
                {
                    if (!rightEnd)
                    {
                        GetMinDisImmovableTarget(left, up, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                    }
                    if (!upEnd)
                    {
                        GetMinDisImmovableTarget(left, down, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                    }

                }
                else if (down == up)
                {
                    if (!leftEnd)
                        GetMinDisImmovableTarget(left, down, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                    if (!downEnd)
                        GetMinDisImmovableTarget(right, down, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                }
                else
                {
                    if (!leftEnd || !rightEnd)
                    {
                        GetMinDisImmovableTarget(left, up, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                    }
                    if (!downEnd || !rightEnd)
                    {
                        GetMinDisImmovableTarget(right, up, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                    }
                    if (!downEnd || !upEnd)
                    {
                        GetMinDisImmovableTarget(right, down, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                    }
                    if (!leftEnd || !upEnd)
                    {
                        GetMinDisImmovableTarget(left, down, ref vSelfPos, ref sqrDistanceToMin, ref bodyToMin);
                    }
                }
                // Stops once the best squared distance is under the squared bound, so rings
                // farther out are not scanned.
                if (sqrDistanceToMin != 0 && sqrDistanceToMin < ringDistanceMin2)
                {
                    break;
                }
                leftEnd = left == minGridX;
                if (!leftEnd)
                    left--;
                downEnd = right == maxGridX;
                if (!downEnd)
                    right++;

                rightEnd = up == maxGridY;
                if (!rightEnd)
                    up++;
                upEnd = down == minGridY;
                if (!upEnd)
                    down--;
                distanceInCurrentGrid += partition.PartitionNodeWidth;
                ringDistanceMin2 = FixedMath.Mul(distanceInCurrentGrid, distanceInCurrentGrid);
            }

          

            _wonder_preTarget = _wonder_target;
            _wonder_target = bodyToMin;
            int iPathSearchStartGridX = gridManager.GetGridX(vSelfPos.x);
            int iPathSearchStartGridY = gridManager.GetGridY(vSelfPos.y);
            // An unchanged target with a usable path keeps the current path, so the search is not
            // repeated on every wander tick.
            if (_wonder_target != null)
            {
                if(bPathUsable)
                {
                    if(_wonder_target == _wonder_preTarget)
                        return;
                }
                int iEndGridX = gridManager.GetGridX(_wonder_target.Position.x);
                int iEndGridY = gridManager.GetGridY(_wonder_target.Position.y);
                _path = gridManager.GetPath(iPathSearchStartGridX, iPathSearchStartGridY, iEndGridX, iEndGridY);
                pathProgress = 0;
            }
            else if (!bPathUsable)
            {

                // Random destination at a fixed distance in a random direction; the angle is drawn
                // with FixedMath.Random in the units the trig functions take.
                long nPathSearchRadio = 3072;
                long nPathSearchDegree = FixedMath.Random.Get(0, 6432);
                Vector2d vecRandom = new Vector2d(FixedMath.Mul(nPathSearchRadio,FixedMath.Trig.Cos(nPathSearchDegree)), FixedMath.Mul(nPathSearchRadio, FixedMath.Trig.Sin(nPathSearchDegree)));
                Vector2d vecPathSearchGrid = vSelfPos + vecRandom;
                int iPathSearchGridX = gridManager.GetGridX(vecPathSearchGrid.x);
                int iPathSearchGridY = gridManager.GetGridY(vecPathSearchGrid.y);
                int nTryTimes = 0;
                // If the point falls off the grid, the offset is turned by cos 0 and sin 1 up to
                // three times, so four directions are tried in all.
                while (!gridManager.CheckValid(iPathSearchGridX, iPathSearchGridY))
                {
                    if (nTryTimes == 3)
                    {
                        break;
                    }
                    nTryTimes++;
                    vecRandom.Rotate(0, FixedMath.One);
                    vecPathSearchGrid = vSelfPos + vecRandom;
                    iPathSearchGridX = gridManager.GetGridX(vecPathSearchGrid.x);
                    iPathSearchGridY = gridManager.GetGridY(vecPathSearchGrid.y);
                }
                if (!gridManager.CheckValid(iPathSearchGridX, iPathSearchGridY))
                {
                    Log.Error("[garnonia]AI,all directions are invalid,where am i??");
                }
                else
                {
                    // From an off-grid or unwalkable cell, walks a square spiral outward with legs
                    // of 1, 1, 2, 2, 3, 3 cells, heading -y, +x, +y, -x in turn, and gives up
                    // after 21 steps. Step 1 goes -y, step 2 starts the second leg and goes +x,
                    // and steps 3 and 4 go +y.
                    int stepsOnLeg = 0;
                    int legIndex = 0;
                    int iTryTimes = 0;

                    bool bSucceedFindWalkableGrid = true;
                    while (!gridManager.CheckValid(iPathSearchGridX, iPathSearchGridY) || gridManager.Grids[iPathSearchGridX, iPathSearchGridY].Unwalkable)
                    {
                        if (iTryTimes > 20)
                        {
                            bSucceedFindWalkableGrid = false;
                            break;
                        }
                        iTryTimes++;
                        stepsOnLeg++;
                        if (stepsOnLeg > legIndex / 2 + 1)
                        {
                            stepsOnLeg = 1;
                            legIndex++;
                        }
                        switch (legIndex % 4)
                        {
                            case 0: iPathSearchGridY--; break;
                            case 1: iPathSearchGridX++; break;
                            case 2: iPathSearchGridY++; break;
                            case 3: iPathSearchGridX--; break;
                        }
                    }
                    if (!bSucceedFindWalkableGrid)
                    {
                        Log.Error("[garnonia]AI,found valid grid but can't find walkable grid width 20 grids");
                    }
                    else
                    {
                        _path = gridManager.GetPath(iPathSearchStartGridX, iPathSearchStartGridY, iPathSearchGridX, iPathSearchGridY);
                        pathProgress = 0;
                    }
                }

            }
        }

        /// <summary>
        /// Plans a path to a walkable cell past the local player's agent, on the line from this
        /// agent through it. It starts 3 units plus 2048 beyond that agent and pulls back one unit
        /// at a time until the cell is walkable. Does nothing while a path is still usable.
        /// </summary>
        private void _test_CrossPlayer()
        {
            if (bPathUsable)
            {
                return;
            }
            var localAgent = agentManager.GetLocalAgent();
            if (localAgent != null)
            {
                var vSelfPos = _agent.Body.Position;
                var localAgentPos = localAgent.Body.Position;
                var vector = localAgentPos - vSelfPos;
                vector.Normalize();
                long radio = 3 * FixedMath.One + 2048;
                var targetPos = localAgentPos + vector * radio;
                bool bWalkable = false;
                while (!bWalkable)
                {
                    targetPos = localAgentPos + vector * radio;
                    int iGridX = gridManager.GetGridX(targetPos.x);
                    int iGridY = gridManager.GetGridY(targetPos.y);
                    bWalkable = gridManager.CheckValid(iGridX,iGridY) && !gridManager.Grids[iGridX, iGridY].Unwalkable;
                    radio -= FixedMath.One;
                }
                _path = gridManager.GetPath(gridManager.GetGridX(vSelfPos.x), gridManager.GetGridY(vSelfPos.y),gridManager.GetGridX(targetPos.x), gridManager.GetGridY(targetPos.y));
                pathProgress = 0;
            }
        }

        /// <summary>
        /// One AI tick. A ready agent that was not ready on the previous recorded tick stamps
        /// nLastAbleToAttackFrame, but only once more than nAttackDelay plus the attack's prepare
        /// duration have passed since the last stamp. Readiness is recorded only when the agent is
        /// neither stunned nor being attacked, so those interruptions do not count as a change.
        /// Death resets the state to newborn and skips everything else.
        /// </summary>
        private void OnSimulate()
        {
            SimulateCount++;
            SimulateSubCount++;
            if (_agent.IsAbleToAttack)
            {
                if (!bLastAbleToAttack && SimulateCount > nLastAbleToAttackFrame + nAttackDelay + _agent.AttackAbility.nPrepareDuration)
                {
                    nLastAbleToAttackFrame = SimulateCount;
                }
            }
            
            if(!_agent.IsStuned && !_agent.IsAttacked)
            {
                bLastAbleToAttack = _agent.IsAbleToAttack;
            }

            if (_agent.IsDead)
            {
                _aiState = AIState.AIState_NewBorn;
                return;
            }

            HandlePassiveSkill();

            // Between checks, wander and runaway keep following their path and re-plan when
            // MoveByPath has nothing to follow; attack does nothing. A state whose counter has
            // reached its interval falls through to the check below. For example, wander with
            // interval 5 moves on sub-ticks 1 to 4 and is re-evaluated on the fifth.
            switch (_aiState)
            {
                case AIState.AIState_NewBorn:
                    break;
                case AIState.AIState_Wonder:
                    if(SimulateSubCount >= SimulateInterval_wonder)
                        break;
                    if(MoveByPath())
                        return;
                    else
                    {
                        ContinueWonder();
                        return;
                    }
                    
                case AIState.AIState_Attack:
                    if(SimulateSubCount >= SimulateInterval_attack)
                        break;
                    return;
                case AIState.AIState_Runaway:
                    if(SimulateSubCount >= SimulateInterval_runaway)
                        break;
                    if(MoveByPath())
                        return;
                    else
                    {
                        ContinueRunaway();
                        return;
                    }
            }

            SimulateSubCount = 0;

            // Transition checks. Wander and runaway must last SimulateLast ticks from their entry
            // before they may change. Wander tests runaway before attack, and attack tests runaway
            // before wander. In runaway, ConditionRunaway_Attack resets _runaway_target, which
            // ConditionRunaway_Wonder then reads, so their order matters.
            switch (_aiState)
            {
                case AIState.AIState_NewBorn:
                    if (ConditionNewBorn_Wonder())
                    {
                        EnterWonder();
                        _aiState = AIState.AIState_Wonder;
                    }
                    break;
                case AIState.AIState_Wonder:
                    if (SimulateCount - Simulate_Start < SimulateLast_wonder)
                    {
                        ContinueWonder();
                        break;
                    }
                    if (ConditionWonder_Runaway())
                    {
                        LeaveWonder();
                        EnterRunaway();
                        _aiState = AIState.AIState_Runaway;
                        break;
                    }
                    if (ConditionWonder_Attack())
                    {
                        LeaveWonder();
                        EnterAttack();
                        _aiState = AIState.AIState_Attack;
                    }
                    else
                    {
                        ContinueWonder();
                    }

                    break;
                case AIState.AIState_Attack:
                    if (ConditionAttack_Runaway())
                    {
                        LeaveAttack();
                        EnterRunaway();
                        _aiState = AIState.AIState_Runaway;
                    }
                    else if (ConditionAttack_Wonder())
                    {
                        LeaveAttack();
                        EnterWonder();
                        _aiState = AIState.AIState_Wonder;
                    }
                    else
                    {
                        ContinueAttack();
                    }
                    break;
                case AIState.AIState_Runaway:
                    if (SimulateCount - Simulate_Start < SimulateLast_runaway)
                    {
                        ContinueRunaway();
                        break;
                    }
                    if (ConditionRunaway_Attack())
                    {
                        LeaveRunaway();
                        EnterAttack();
                        _aiState = AIState.AIState_Attack;
                    }
                    else if (ConditionRunaway_Wonder())
                    {
                        LeaveRunaway();
                        EnterWonder();
                        _aiState = AIState.AIState_Wonder;
                    }
                    else
                    {
                        ContinueRunaway();
                    }
                    break;
            }
        }

        void EnterWonder()
        {
            Simulate_Start = SimulateCount;
            ContinueWonder();
        }

        /// <summary>
        /// Clears the path and item choices so the next wander starts with a fresh scan.
        /// </summary>
        void LeaveWonder()
        {
            _path = null;
            _wonder_preTarget = null;
            _wonder_target = null;
        }

        /// <summary>
        /// Rescans for items, possibly replacing the path, then takes one step along it.
        /// </summary>
        void ContinueWonder()
        {
            UpdateTargetAndPath();
            MoveByPath();
        }

        /// <summary>
        /// Starting the follow timer here gives a new attack Max_FollowTime ticks before it gives
        /// up.
        /// </summary>
        void EnterAttack()
        {
            Simulate_Start = SimulateCount;
            _lastAttack_time = SimulateCount;
            ContinueAttack();
        }

        void LeaveAttack()
        {
            _attack_target = null;
        }

        /// <summary>
        /// Strikes when three things hold: the agent is ready, more than nAttackDelay ticks have
        /// passed since readiness was last stamped, and the target's squared distance cached by the
        /// last condition check is within the attack range. Otherwise it closes in on the target
        /// through MoveWithBody.
        /// </summary>
        void ContinueAttack()
        {
            if (_agent.IsAbleToAttack && SimulateCount > nLastAbleToAttackFrame + nAttackDelay)
            {
                if(_attack_target_sqrdis <= FixedMath.Mul(AttackEffectRadio, AttackEffectRadio))
                {
                    _lastAttack_time = SimulateCount;
                    AttackBody(_attack_target);
                }
                else
                {
                    MoveWithBody(_attack_target);
                }
                return;
            }

            MoveWithBody(_attack_target);
        }

        /// <summary>
        /// Plans the flight once on entry; ContinueRunaway plans again only after the path runs
        /// out.
        /// </summary>
        void EnterRunaway()
        {
            Simulate_Start = SimulateCount;
            GetRunawayPath();
            ContinueRunaway();
        }

        /// <summary>
        /// Clears the flee target and the path so later states do not follow the flight route.
        /// </summary>
        void LeaveRunaway()
        {
            _runaway_target = null;
            _path = null;
        }

        void ContinueRunaway()
        {
            if (!bPathUsable)
            {
                GetRunawayPath();
            }
            MoveByPath();
        }

        /// <summary>
        /// Searches the square of cells within runawayPathSearchRadio of the agent for the walkable
        /// cell farthest from the flee target's cell, by squared cell distance, and plans a path to
        /// it. With the target at cell (5, 5), candidates (2, 5) at 9 and (8, 8) at 18 give (8, 8);
        /// the strict test keeps the first of equal distances. If the only walkable candidate is
        /// the target's own cell, max stays 0 and no path is set.
        /// </summary>
        void GetRunawayPath()
        {

            if (_runaway_target == null)
            {
                _runaway_target = _agent.Body;
            }
            var vSelfPos = _agent.Body.Position;
            int iSelfGridX = gridManager.GetGridX(vSelfPos.x);
            int iSelfGridY = gridManager.GetGridY(vSelfPos.y);
            int iTargetGridX = gridManager.GetGridX(_runaway_target.Position.x);
            int iTargetGridY = gridManager.GetGridY(_runaway_target.Position.y);
            int minGridX = gridManager.GetGridX(vSelfPos.x - runawayPathSearchRadio);
            int maxGridX = gridManager.GetGridX(vSelfPos.x + runawayPathSearchRadio);
            int minGridY = gridManager.GetGridY(vSelfPos.y - runawayPathSearchRadio);
            int maxGridY = gridManager.GetGridY(vSelfPos.y + runawayPathSearchRadio);
            int max = 0;
            int maxX = 0;
            int maxY = 0;
            for (int x = minGridX; x <= maxGridX; x++)
            {
                for (int y = minGridY; y <= maxGridY; y++)
                {
                    if (gridManager.CheckValid(x, y))
                    {
                        if (gridManager.Grids[x, y].Unwalkable)
                        {
                            continue;
                        }
                        int dis = (x - iTargetGridX) * (x - iTargetGridX) + (y - iTargetGridY) * (y - iTargetGridY);
                        if (max == 0 || max < dis)
                        {
                            max = dis;
                            maxX = x;
                            maxY = y;
                        }
                    }
                }
            }
            if (max != 0)
            {
                _path = gridManager.GetPath(iSelfGridX, iSelfGridY, maxX, maxY);
                pathProgress = 0;
            }
        }

        /// <summary>
        /// Newborn moves to wander at its first check.
        /// </summary>
        bool ConditionNewBorn_Wonder()
        {
            return true;
        }

        /// <summary>
        /// Looks for the nearest living other agent within AttackRadio whose level is not above
        /// this hero's, but only while this hero's health is above its threshold. It stores the
        /// target and its squared distance as side effects and returns whether one was found.
        /// _attack_target is left unchanged when none is found.
        /// </summary>
        bool ConditionWonder_Attack()
        {
            bool bCondition = false;
            int count = agentManager.Agents.Count;
            _attack_target_sqrdis = 0;
            long check = FixedMath.Mul(AttackRadio, AttackRadio);
            for (int a = 0; a < count; a++)
            {
                LSAgent agent = agentManager.Agents[a];
                if (agent.IsDead || agent == _agent)
                {
                    continue;
                }
                LSBody body = agent.Body;
                if ((_agent as HeroAgent).HP.HealthPercent > Wondor_Attack_Condition_HPPercent && (body.Agent as HeroAgent).Level <= (_agent as HeroAgent).Level)
                {
                    long sqrdis = body.Position.SqrDistance(_agent.Body.Position);
                    if (sqrdis < check)
                    {
                        if (_attack_target_sqrdis == 0 || _attack_target_sqrdis > sqrdis)
                        {
                            _attack_target = body;
                            _attack_target_sqrdis = sqrdis;
                            bCondition = true;
                        }
                    }

                }
            }
            return bCondition;
        }
        /// <summary>
        /// True when a living agent of higher level is within AttackRadio; the nearest such body
        /// becomes the flee target.
        /// </summary>
        bool ConditionWonder_Runaway()
        {
            bool bCondition = false;
            int count = agentManager.Agents.Count;
            long min = 0;
            long check = FixedMath.Mul(AttackRadio, AttackRadio);
            for (int a = 0; a < count; a++)
            {
                LSAgent agent = agentManager.Agents[a];

                if (agent.IsDead || agent == _agent)
                {
                    continue;
                }
                LSBody body = agent.Body;

                if ((body.Agent as HeroAgent).Level > (_agent as HeroAgent).Level)
                {
                    long sqrdis = body.Position.SqrDistance(_agent.Body.Position);
                    if (sqrdis < check)
                    {
                        if (min == 0 || min > sqrdis)
                        {
                            _runaway_target = body;
                            min = sqrdis;
                            bCondition = true;
                        }
                    }
                }
            }
            return bCondition;
        }

        /// <summary>
        /// Has two results. It returns whether a weakened agent, below the health threshold and not
        /// above this hero's level, is within AttackRadio, and stores the nearest one as the attack
        /// target. Independently, it resets _runaway_target to the nearest agent of any level
        /// within runawayPathSearchRadio, or to null when none is that close.
        /// </summary>
        bool ConditionRunaway_Attack()
        {
            bool bCondition = false;
            int count = agentManager.Agents.Count;
            long check = FixedMath.Mul(AttackRadio, AttackRadio);
            long runawayCheck = FixedMath.Mul(runawayPathSearchRadio, runawayPathSearchRadio);
            _attack_target_sqrdis = 0;
            _runaway_target = null;
            long minDis = 0;
            for (int a = 0; a < count; a++)
            {
                LSAgent agent = agentManager.Agents[a];
                if (agent.IsDead || agent == _agent)
                {
                    continue;
                }
                LSBody body = agent.Body;
                long sqrdis = body.Position.SqrDistance(_agent.Body.Position);
                if (sqrdis < check && (agent as HeroAgent).HP.HealthPercent < Runaway_Attack_Condition_HPPercent && (agent as HeroAgent).Level <= (_agent as HeroAgent).Level)
                {
                    if (_attack_target_sqrdis == 0 || _attack_target_sqrdis > sqrdis)
                    {
                        _attack_target = body;
                        _attack_target_sqrdis = sqrdis;
                        bCondition = true;
                    }
                }
                if (sqrdis < runawayCheck)
                {
                    if (minDis == 0 || sqrdis < minDis)
                    {
                        minDis = sqrdis;
                        _runaway_target = body;
                    }
                }
            }
            return bCondition;
        }

        /// <summary>
        /// Attack gives up when no strike has landed for more than Max_FollowTime ticks, when the
        /// target is gone or dead, or when it has moved beyond AttackRadio. Before giving up it
        /// reruns ConditionWonder_Attack, and if that picks a different body, attack continues
        /// against the new target. For example, if the target flees out of range while a weaker
        /// agent stands within range, attack switches to that agent instead of returning to wander.
        /// </summary>
        bool ConditionAttack_Wonder()
        {
            bool bCondition = false;
            long check = FixedMath.Mul(AttackRadio, AttackRadio);
            if (SimulateCount - _lastAttack_time > Max_FollowTime)
            {
                bCondition = true;
            }
            else if (_attack_target == null)
            {
                bCondition = true;
            }
            else if (_attack_target.Agent.IsDead)
            {
                bCondition = true;
            }
            else
            {
                _attack_target_sqrdis = _attack_target.Position.SqrDistance(_agent.Body.Position);
                if (_attack_target_sqrdis > check)
                {
                    bCondition = true;
                }
            }

            LSBody preTarget = _attack_target;
            if (bCondition)
            {
                if (ConditionWonder_Attack() && preTarget != _attack_target)
                {
                    bCondition = false;
                }
            }

            return bCondition;
        }

        /// <summary>
        /// Hands the current attack target over as the flee target on every check, and returns true
        /// when this hero's health is under its threshold.
        /// </summary>
        bool ConditionAttack_Runaway()
        {
            _runaway_target = _attack_target;
            return (_agent as HeroAgent).HP.HealthPercent < Attack_Runaway_Condition_HPPercent;
        }

        /// <summary>
        /// Flight ends once no pursuer is within the runaway radius, as left by
        /// ConditionRunaway_Attack.
        /// </summary>
        bool ConditionRunaway_Wonder()
        {
            return _runaway_target == null;
        }

        /// <summary>
        /// Advances pathProgress when the agent's grid cell equals the current waypoint and drops
        /// the path after the last one, then steers toward the world position of the current
        /// waypoint. Returns false when no move was made, which tells callers to plan again.
        /// </summary>
        bool MoveByPath()
        {
            bool bMove = false;
            if (bPathUsable)
            {
                int iGridX = gridManager.GetGridX(_agent.Body.Position.x);
                int iGridY = gridManager.GetGridY(_agent.Body.Position.y);
                if (iGridX == _path[pathProgress].x && iGridY == _path[pathProgress].y)
                {
                    pathProgress++;
                    if (pathProgress == _path.Length)
                    {
                        _path = null;
                        pathProgress = 0;
                    }
                }
                if (_path != null)
                {
                    long targetPos_x = gridManager.GetWorldX(_path[pathProgress].x);
                    long targetPos_y = gridManager.GetWorldY(_path[pathProgress].y);
                    MoveTo(targetPos_x, targetPos_y);
                    bMove = true;
                }
            }
            return bMove;
        }

        /// <summary>
        /// Steers toward (x, y), turning aside when the way is blocked by another body or an
        /// unusable cell, and rewrites the upcoming waypoints when it had to turn.
        /// </summary>
        void MoveTo(long x, long y)
        {
            Vector2d v2d;
            v2d = new Vector2d();
            v2d.x = x - _agent.Body.Position.x;
            v2d.y = y - _agent.Body.Position.y;
            v2d.Normalize();
            int iTestTimes = 7;
            int iTestTime = 0;
            // Each rotation acts on the already-turned vector, so the net turn alternates sides
            // and widens: +804, -804, +1608, -1608, +2412, -2412, then 3216, in the units rad is
            // given in. After seven tries the last direction is used whether or not it is clear.
            while(iTestTime < iTestTimes &&( !IsDirectionEmpty(v2d) || !IsDirectionValid(v2d)))
            {
                iTestTime++;
                int sign = iTestTime%2 == 1 ? 1 : -1;
                long rad = sign * iTestTime * 3216L / 4;
                v2d.Rotate(FixedMath.Trig.Cos(rad), FixedMath.Trig.Sin(rad));
            }

            if (iTestTime != 0)
            {
                UpdatePath(v2d);
            }

            v2d.Switch();
            _agent.Move(v2d);
        }

        /// <summary>
        /// Pulls the path onto the detour. The current waypoint becomes the cell two grid sizes
        /// ahead along vDir, and the next three waypoints are collapsed onto the one after them.
        /// With pathProgress 2 and 10 entries, entries 3, 4 and 5 copy entry 6; with only 5
        /// entries, entries 3 and 4 copy the new entry 2.
        /// </summary>
        void UpdatePath(Vector2d vDir)
        {
            if (bPathUsable && gridManager != null)
            {
                //计算当前方向，最近的RingDistance 是否与path 中存储的grid 不同，不同更新
                long radio = gridManager.Settings.GridSize * 2;//2 格
                //--------计算前方半径处的点，及网格大小 --
                Vector2d pos = _agent.Body.Position + vDir * radio;
                int iGridX = gridManager.GetGridX(pos.x);
                int iGridY = gridManager.GetGridY(pos.y);
                _path[pathProgress].x = iGridX;
                _path[pathProgress].y = iGridY;
                int changeCount = 3;// change grid count
                if (_path.Length > pathProgress + changeCount + 1)
                {
                    for (int jj = 1; jj <= changeCount; jj++)
                    {
                        _path[pathProgress + jj] = _path[pathProgress + changeCount + 1];
                    }
                }
                else
                {
                    for (int jj = 1; pathProgress + jj < _path.Length; jj++)
                    {
                        _path[pathProgress + jj] = _path[pathProgress];
                    }
                }
            }
        }

        /// <summary>
        /// Checks only dynamic bodies in the agent's own partition cell. A body blocks only when it
        /// already overlaps within the buffered sum of radii and would still overlap at the point
        /// one own radius ahead, so directions that lead out of an overlap stay open. Without a
        /// partition, every direction counts as empty.
        /// </summary>
        bool IsDirectionEmpty(Vector2d v2d)
        {
            bool isEmpty = true;
            if (partition != null)
            {
                Vector2d vSelfPos = _agent.Body.Position;
                Vector2d vSelfRaduis8D = _agent.Body.Position + v2d * _agent.Body.Radius;
                int selfGridX = partition.GetGridX(vSelfPos.x);
                int selfGridY = partition.GetGridY(vSelfPos.y);
                if (partition.CheckValid(selfGridX, selfGridY))
                {
                    PartitionNode node = partition.Nodes[selfGridX, selfGridY];
                    int count = node.ContainedDynamicObjects.Count;
                    for (int i = 0; i < count; i++)
                    {
                        int id = node.ContainedDynamicObjects[i];
                        LSBody body = physicsManager.SimObjects[id];
                        if (body != _agent.Body)
                        {
                            long raduis = FixedMath.Mul((body.Radius + _agent.Body.Radius), _radioBuffer);
                            long check = FixedMath.Mul(raduis, raduis);
                            if(check  > body.Position.SqrDistance(vSelfPos)) // if inside
                            {
                                if(check > body.Position.SqrDistance(vSelfRaduis8D)) // if will inside
                                {
                                    isEmpty = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return isEmpty;
        }

        /// <summary>
        /// Probes the cell one grid size ahead. An off-grid or unwalkable cell makes the direction
        /// invalid, while a missing grid manager lets every direction pass.
        /// </summary>
        bool IsDirectionValid(Vector2d v2d)
        {
            bool bValid = true;
            if (gridManager != null)
            {
                Vector2d vSelfPos = _agent.Body.Position;
                Vector2d vTargetPos = vSelfPos + v2d * gridManager.Settings.GridSize;
                int iGridX = gridManager.GetGridX(vTargetPos.x);
                int iGridY = gridManager.GetGridY(vTargetPos.y);
                if (gridManager.CheckValid(iGridX, iGridY))
                {
                    if (gridManager.Grids[iGridX, iGridY].Unwalkable)
                        bValid = false;
                }
                else
                {
                    bValid = false;
                }
            }
            return bValid;
        }

        /// <summary>
        /// Aims at the target with AttackDirectionNoise added, then picks anew which side
        /// MoveWithBody will turn toward.
        /// </summary>
        void AttackBody(LSBody body)
        {
            Vector2d v2d = body.Position - _agent.Body.Position;
            v2d.Normalize();
            v2d.AddNoise(AttackDirectionNoise);
            v2d.Switch();
            _agent.Attack(v2d);
            nMoveWithBodyDirection = RandRange.RangedRandom(0, 2);
        }

        /// <summary>
        /// Side of the sideways turn in MoveWithBody: 0 turns by +643, and any other value turns by
        /// -643.
        /// </summary>
        int nMoveWithBodyDirection = 0;

        /// <summary>
        /// Moves toward the body's position turned 643 units to one side, so the agent approaches
        /// at an angle rather than head-on.
        /// </summary>
        void MoveWithBody(LSBody body)
        {
            var v2d = body.Position - _agent.Body.Position;
            v2d.Normalize();
            if (nMoveWithBodyDirection == 0)
            {
                v2d.Rotate(FixedMath.Trig.Cos(643)
                    , FixedMath.Trig.Sin(643));
            }
            else
            {
                v2d.Rotate(FixedMath.Trig.Cos(-643)
                    , FixedMath.Trig.Sin(-643));

            }
            v2d.Switch();
            _agent.Move(v2d);
        }

        /// <summary>
        /// True when the body's OwnerItem is of type T; false for a null body.
        /// </summary>
        bool IsItem<T>(LSBody body) where T : Item
        {
            bool bIsItem = false;
            if (body != null)
            {
                bIsItem = body.OwnerItem as T != null;
            }
            return bIsItem;
        }

        /// <summary>
        /// Both experience item types count.
        /// </summary>
        bool IsExpItem(LSBody body)
        {
            bool bIsExp = false;
            if (body != null && body.OwnerItem != null)
            {
                bIsExp = body.OwnerItem.Type == ItemType.ExpItem || body.OwnerItem.Type == ItemType.Exp2Item;
            }
            return bIsExp;
        }

        bool IsHPItem(LSBody body)
        {
            bool bIsHP = false;
            if (body != null && body.OwnerItem != null)
            {
                bIsHP = body.OwnerItem.Type == ItemType.HPItem;
            }
            return bIsHP;
        }

        bool IsSpeedUpItem(LSBody body)
        {
            bool bIsSpeedUp = false;
            if (body != null && body.OwnerItem != null)
            {
                bIsSpeedUp = body.OwnerItem.Type == ItemType.SpeedUpItem;
            }
            return bIsSpeedUp;
        }

        /// <summary>
        /// States the AI moves between; AIState_NewBorn is the field's default value and the state
        /// set again after death.
        /// </summary>
        public enum AIState
        {
            AIState_NewBorn = 0,
            AIState_Wonder = 1,
            AIState_Attack = 2,
            AIState_Runaway = 3,
        }
    }
}
