/*
 * Base simulation agent that ties a lockstep body to fixed-point stats, buffs keyed by id, ability
 * components and two event channels. Logic events are typed delegate lists that abilities register
 * for and that are called in order, some by ref so listeners can rewrite damage or healing; view
 * events go through _viewEventMgr for presentation. The IsDead, IsStuned and IsAttacked flags
 * cancel casting and halt the body when set, and they gate movement, attack and skill use.
 * Initialize must run before anything touches Body or _viewEventMgr, and Simulate advances
 * abilities, then buffs, then OnSimulate listeners.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lockstep
{
    /// <summary>
    /// Initialize reads UnityLSBody with GetComponent, and the attribute makes sure that component
    /// exists.
    /// </summary>
    [RequireComponent(typeof(UnityLSBody))]
    public abstract class LSAgent : MonoBehaviour
    {
        protected int _globalId;
        protected int _AgentId;
        public string AgentName;
        protected UnityLSBody _unityBody;
        /// <summary>
        /// One buff per id; the ordered dictionary's linked list gives the order that ClearBuffs
        /// and SimulateBuffs walk.
        /// </summary>
        protected OrderedDictionary<int, Buff> Buffs = new OrderedDictionary<int, Buff>();

        [SerializeField] protected LSAgentProperty _velocity;
        [SerializeField] protected LSAgentProperty _damage;
        [SerializeField] protected Health _Hp;
        [SerializeField] protected LSAgentProperty _critProp;
        [SerializeField] protected LSAgentProperty _critEffect;

        #region private value
        private bool _isDead;
        private bool _isStuned;
        protected bool _isAttacked;
        #endregion

        /// <summary>
        /// Serialized list; Initialize sets up each entry, and AddPassiveAbility and
        /// RemovePassiveAbility change it at run time.
        /// </summary>
        [SerializeField] protected List<PassiveAbility> passiveAbilities;
        [SerializeField] protected bool _CanRotateWhenAttack;
        protected AttackDamageAbility _attackAbility;
        protected SkillAbility _skillAbility;
        public Transform DamageAnchor;
        /// <summary>
        /// Created at the end of Initialize and null before then.
        /// </summary>
        protected LSAgentViewEventManager _viewEventMgr;

        #region LogicEvent
        public delegate void OnSimulateFunction();
        /// <summary>
        /// Delegates with ref values let a listener rewrite damage or healing for the listeners
        /// after it and for the final application.
        /// </summary>
        public delegate void HitTargetFunction(LSAgent target, ref long damage, DamageType damageType);
        public delegate void OnBeforeHitTargetFunction(LSAgent target, ref long damage, DamageType damageType);
        public delegate void OnHitFunction(ref long damage, LSAgent attacker);
        public delegate void OnKilledFunction(LSAgent attacker);
        public delegate void OnKillTargetFunction(LSAgent target);
        public delegate void OnHealHPFunction(ref long hp);

        private List<OnSimulateFunction> onSimulateListeners = new List<OnSimulateFunction>();
        private List<HitTargetFunction> hitTargetListeners = new List<HitTargetFunction>();
        private List<OnHitFunction> onHitListeners = new List<OnHitFunction>();
        private List<OnKilledFunction> onKilledListeners = new List<OnKilledFunction>();
        private List<OnKillTargetFunction> onKillTargetListeners = new List<OnKillTargetFunction>();
        private List<OnHealHPFunction> onHealHPListeners = new List<OnHealHPFunction>();
#endregion

#region property
        public int GlobalID { get { return _globalId; } }
        public int AgentID { get { return _AgentId; } }
        public UnityLSBody UnityBody { get { return _unityBody; } }
        public LSBody Body { get; set; }

        /// <summary>
        /// Adds or refreshes the buff for an id. If the id is already held, the passed buff is
        /// ignored, the stored one is refreshed only if it allows refresh, and its duration is not
        /// reset. Then every id in the held buff's Exclusions is deactivated and removed, so a buff
        /// can push out ones it conflicts with.
        /// </summary>
        public void AddBuff(int id, int duration, Buff buff)
        {
            if(Buffs.ContainsKey(id))
            {
                buff = Buffs[id];
                if(buff.IsRefresh)
                {
                    buff.Refresh();
                }
            }
            else
            {
                buff.Initialize(id, duration, this);
                Buffs.Add(id, buff);
            }

            if(null != buff.Exclusions && buff.Exclusions.Length > 0)
            {
                for (int i = 0; i < buff.Exclusions.Length; i++)
                {
                    if (Buffs.ContainsKey(buff.Exclusions[i]))
                    {
                        Buffs[buff.Exclusions[i]].Deactivate();
                        Buffs.Remove(buff.Exclusions[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Deactivates the instance passed in and removes whatever is stored under its ID; nothing
        /// happens if that ID is not held.
        /// </summary>
        public void RemoveBuff(Buff buff)
        {
            if (Buffs.ContainsKey(buff.ID))
            {
                buff.Deactivate();
                Buffs.Remove(buff.ID);
            }
        }

        public void RemoveBuff(int ID)
        {
            if(Buffs.ContainsKey(ID))
            {
                Buffs[ID].Deactivate();
                Buffs.Remove(ID);
            }
        }

        public bool IsHaveBuff(int ID)
        {
            return Buffs.ContainsKey(ID);
        }

        public LSAgentProperty Velocity { get { return _velocity; } }
        public LSAgentProperty Damage { get { return _damage; } }
        public Health HP { get { return _Hp; } }
        public LSAgentProperty CritProp { get { return _critProp; } }
        public LSAgentProperty CritEffect { get { return _critEffect; } }
        public LSAgentViewEventManager ViewEventMgr { get { return _viewEventMgr; } }


        /// <summary>
        /// Setting true cancels casting and halts the body; setting false only clears the flag.
        /// </summary>
        public bool IsDead
        {
            get { return _isDead; }
            set
            {
                _isDead = value;
                if(_isDead)
                {
                    InterruptAbility();
                    Body.Velocity = Vector2d.zero;
                }
            }
        }

        /// <summary>
        /// Setting false raises OnAttackOrSkillOver only while alive, so a dead agent's view gets
        /// no such event.
        /// </summary>
        public bool IsStuned  
        {
            get { return _isStuned; }
            set
            {
                _isStuned = value;
                if(_isStuned)
                {
                    InterruptAbility();
                    Body.Velocity = Vector2d.zero;
                    _viewEventMgr.DispatchEvent(AgentViewEvent.OnStun, this);
                }
                else if(!IsDead)
                {
                    _viewEventMgr.DispatchEvent(AgentViewEvent.OnAttackOrSkillOver, this);
                }
            }
        }

        /// <summary>
        /// Clearing the flag raises no event.
        /// </summary>
        public bool IsAttacked
        {
            get { return _isAttacked; }
            set
            {
                _isAttacked = value;
                if(_isAttacked)
                {
                    InterruptAbility();
                    Body.Velocity = Vector2d.zero;
                    _viewEventMgr.DispatchEvent(AgentViewEvent.Attacked, this);
                }
            }
        }

        public bool IsDamageImmunity { get; set; }
        public bool IsSuperArmor { get; set; }
        public AttackDamageAbility AttackAbility { get { return _attackAbility; } }
        public SkillAbility SkillAbility { get { return _skillAbility; } }

        /// <summary>
        /// Movement is blocked by any of the three flags or by a cast that cannot be interrupted;
        /// interruptible casts allow movement, and Move then cancels them.
        /// </summary>
        public bool IsAbleToMove
        {
            get
            {
                if(IsDead || IsStuned || IsAttacked)
                {
                    return false;
                }

                for(int i = 0; i < activeAbilities.Count; i++)
                {
                    if(activeAbilities[i].IsCasting && !activeAbilities[i].IsCanInterrupt)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Also needs an attack ability that is neither cooling down nor already casting; virtual
        /// so subclasses can add conditions.
        /// </summary>
        public virtual bool IsAbleToAttack
        {
            get
            {
                if (null == _attackAbility)
                {
                    return false;
                }

                if (!IsAbleToMove)
                {
                    return false;
                }

                if (_attackAbility.IsCoolDown || _attackAbility.IsCasting)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Same checks as attacking, applied to the skill ability.
        /// </summary>
        public bool IsAbleToUseSkill
        {
            get
            {
                if(null == _skillAbility)
                {
                    return false;
                }

                if (!IsAbleToMove)
                {
                    return false;
                }

                if (_skillAbility.IsCoolDown || _skillAbility.IsCasting)
                {
                    return false;
                }

                return true;
            }
        }
#endregion

        protected LSAgent()
        {
            
        }

        /// <summary>
        /// Binds Body, places it at the given position and rotation, and sets up every ability. If
        /// several components are attack or skill abilities, the last one found of each kind is
        /// kept. Because _viewEventMgr is created last, ability Setup code sees ViewEventMgr as
        /// null.
        /// </summary>
        public virtual void Initialize(int ID, int AgentID, Vector2d position = default(Vector2d), Vector2d rotation = default(Vector2d))
        {
            _globalId = ID;
            _AgentId = AgentID;
            _unityBody = GetComponent<UnityLSBody>();
            Body = _unityBody.InternalBody;
            Body.Initialize(position.ToVector3d(0), rotation, true);
            Body.Setup(this);

            activeAbilities.AddRange(gameObject.GetComponents<ActiveAbility>());
            for (int i = 0; i < activeAbilities.Count; i++)
            {
                if (activeAbilities[i] is AttackDamageAbility)
                {
                    _attackAbility = activeAbilities[i] as AttackDamageAbility;
                }
                else if (activeAbilities[i] is SkillAbility)
                {
                    _skillAbility = activeAbilities[i] as SkillAbility;
                }
                activeAbilities[i].Setup(this);
            }
            for (int i = 0; i < passiveAbilities.Count; i++)
            {
                passiveAbilities[i].Setup(this);
            }

            _viewEventMgr = new LSAgentViewEventManager();
        }

        #region move
        /// <summary>
        /// Direction becomes the body's facing, velocity is the facing times the per-frame speed,
        /// and Body.speed is that speed scaled by FrameRate, e.g. 0.1 per frame at FrameRate 20
        /// gives 2. Any interruptible cast is then cancelled.
        /// </summary>
        public void Move(Vector2d direction)
        {
            if (!IsAbleToMove)
            {
                return;
            }

            Body._rotation = direction;
            Body.RotationChanged = true;
            Body.Velocity = Body.Forward * _velocity.Value;
            Body.speed = FixedMath.ToFloat(_velocity.Value * LockstepManager.FrameRate);

            InterruptAbility();

            _viewEventMgr.DispatchEvent(AgentViewEvent.OnMove, this);
        }

        /// <summary>
        /// Does nothing while movement is blocked; the three state setters zero velocity
        /// themselves.
        /// </summary>
        public void StopMove()
        {
            if (!IsAbleToMove)
            {
                return;
            }

            Body.Velocity = Vector2d.zero;

            _viewEventMgr.DispatchEvent(AgentViewEvent.OnStopMove, this);
        }
        #endregion

        #region attack

        /// <summary>
        /// Cancels any interruptible cast, then tries the attack. Only a successful Execute stops
        /// the body and, when enabled and the direction is non-zero, turns it to face that
        /// direction.
        /// </summary>
        public void Attack(Vector2d direction)
        {
            if (!IsAbleToAttack)
            {
                return;
            }

            InterruptAbility();

            if( _attackAbility.Execute())
            {
                if(_CanRotateWhenAttack && (direction.x != 0 || direction.y != 0))
                {
                    Body._rotation = direction;
                    Body.RotationChanged = true;
                }
                Body.Velocity = Vector2d.zero;
            }
        }
        #endregion

        protected void InterruptAbility()
        {
            for (int i = 0; i < activeAbilities.Count; i++)
            {
                if (activeAbilities[i].IsCasting)
                {
                    activeAbilities[i].Interrupt();
                }
            }
        }

        #region skill ability
        /// <summary>
        /// Unlike Attack this does not interrupt other casts first; only a successful Execute stops
        /// the body.
        /// </summary>
        public void UseSkill()
        {
            if (!IsAbleToUseSkill)
            {
                return;
            }

            if(_skillAbility.Execute())
            {
                Body.Velocity = Vector2d.zero;
            }
        }
        #endregion

        #region logic event

        /// <summary>
        /// Stores the callback in the list for its event, so the callback must be the delegate type
        /// matching that event. Events not listed here are ignored at this level.
        /// </summary>
        public virtual void RegisterLogicEvent<T>(AgentLogicEvent evt, T callback)
        {
            switch (evt)
            {
                case AgentLogicEvent.OnSimulate:
                    onSimulateListeners.Add(callback as OnSimulateFunction);
                    break;
                case AgentLogicEvent.HitTarget:
                    hitTargetListeners.Add(callback as HitTargetFunction);
                    break;
                case AgentLogicEvent.OnHit:
                    onHitListeners.Add(callback as OnHitFunction);
                    break;
                case AgentLogicEvent.OnKilled:
                    onKilledListeners.Add(callback as OnKilledFunction);
                    break;
                case AgentLogicEvent.KillTarget:
                    onKillTargetListeners.Add(callback as OnKillTargetFunction);
                    break;
                case AgentLogicEvent.OnHealHP:
                    onHealHPListeners.Add(callback as OnHealHPFunction);
                    break;
            }
        }

        public virtual void UnRegisterLogicEvent<T>(AgentLogicEvent evt, T callback)
        {
            switch (evt)
            {
                case AgentLogicEvent.OnSimulate:
                    onSimulateListeners.Remove(callback as OnSimulateFunction);
                    break;
                case AgentLogicEvent.HitTarget:
                    hitTargetListeners.Remove(callback as HitTargetFunction);
                    break;
                case AgentLogicEvent.OnHit:
                    onHitListeners.Remove(callback as OnHitFunction);
                    break;
                case AgentLogicEvent.OnKilled:
                    onKilledListeners.Remove(callback as OnKilledFunction);
                    break;
                case AgentLogicEvent.KillTarget:
                    onKillTargetListeners.Remove(callback as OnKillTargetFunction);
                    break;
                case AgentLogicEvent.OnHealHP:
                    onHealHPListeners.Remove(callback as OnHealHPFunction);
                    break;
            }
        }

        /// <summary>
        /// Runs listeners in registration order, each seeing the damage as changed by earlier ones,
        /// then raises OnHitTarget with the target as data. No damage is applied here.
        /// </summary>
        public void HitTarget(LSAgent target, ref long damage, DamageType damageType)
        {
            for (int i = 0; i < hitTargetListeners.Count; i++)
            {
                hitTargetListeners[i].Invoke(target, ref damage, damageType);
            }

            _viewEventMgr.DispatchEvent(AgentViewEvent.OnHitTarget, target);
        }

        /// <summary>
        /// Listeners adjust the damage first, Health takes the final value, and a view event is
        /// raised only when that value is positive.
        /// </summary>
        public void OnHit(ref long damage, LSAgent attacker)
        {
            for (int i = 0; i < onHitListeners.Count; i++)
            {
                onHitListeners[i].Invoke(ref damage, attacker);
            }

            _Hp.TakeDamage(damage);
            if(damage > 0)
            {
                _viewEventMgr.DispatchEvent(AgentViewEvent.OnTakeDamage, this);
            }
        }

        /// <summary>
        /// Listeners adjust the heal first, and both the view event and the return value follow
        /// AddHealth's result.
        /// </summary>
        public bool OnHealHP(long heal)
        {
            for (int i = 0; i < onHealHPListeners.Count; i++)
            {
                onHealHPListeners[i].Invoke(ref heal);
            }

            bool result =  _Hp.AddHealth(heal);

            if(result)
            {
                _viewEventMgr.DispatchEvent(AgentViewEvent.OnTakeDamage, this);
            }

            return result;
        }

        #endregion

        #region event handle

        /// <summary>
        /// A second call on a dead agent only logs. The order matters: the IsDead setter halts
        /// casting, buffs are deactivated and cleared, the body is deactivated, and only then does
        /// OnKilled run, so buffs a subclass adds there are kept. Listeners and the Die view event
        /// come last, with the attacker as data.
        /// </summary>
        public void BeKilled(LSAgent attacker)
        {
            if(IsDead)
            {
                Log.Debug("Error agent:" + attacker.GlobalID + " has being killed");
                return;
            }

            IsDead = true;
            ClearBuffs();
            Body.Deactivate();

            OnKilled(attacker);

            Body.Velocity = Vector2d.zero;
            for (int i = 0; i < onKilledListeners.Count; i++)
            {
                onKilledListeners[i].Invoke(attacker);
            }

            _viewEventMgr.DispatchEvent(AgentViewEvent.Die, attacker);
        }

        /// <summary>
        /// An event function that being killed.
        /// </summary>
        protected virtual void OnKilled(LSAgent attacker)
        {
        }

        /// <summary>
        /// Listeners run before the subclass hook.
        /// </summary>
        public void KillAgent(LSAgent target)
        {
            for (int i = 0; i < onKillTargetListeners.Count; i++)
            {
                onKillTargetListeners[i].Invoke(target);
            }

            OnKillAgent(target);
        }

        /// <summary>
        /// An event function that kill a agent
        /// </summary>
        protected virtual void OnKillAgent(LSAgent target)
        {
        }

        /// <summary>
        /// Setting IsDead to false only clears the flag, while stun and hit are cleared through
        /// their fields so their setters raise no events. OnReborn runs before the OnReborn view
        /// event goes out.
        /// </summary>
        public void Reborn(Vector2d position = default(Vector2d), Vector2d rotation = default(Vector2d))
        {
            IsDead = false;
            _isStuned = false;
            _isAttacked = false;
            IsDamageImmunity = false;
            IsSuperArmor = false;

            OnReborn(position, rotation);
            _viewEventMgr.DispatchEvent(AgentViewEvent.OnReborn, this);
        }

        protected virtual void OnReborn(Vector2d position, Vector2d rotation)
        {
            
        }
        #endregion

        #region simulate

        /// <summary>
        /// Per-tick order: active abilities, then buffs, then OnSimulate listeners.
        /// </summary>
        public void Simulate()
        {
            for (int i = 0; i < activeAbilities.Count; i++)
            {
                activeAbilities[i].Simulate();
            }

            SimulateBuffs();

            for (int i = 0; i < onSimulateListeners.Count; i++)
            {
                onSimulateListeners[i].Invoke();
            }
        }

        /// <summary>
        /// Deactivates every held buff in order, then empties the collection.
        /// </summary>
        protected void ClearBuffs()
        {
            LinkedList<KeyValuePair<int, Buff>> list = Buffs.LinkedList;
            if( null == list.First)
            {
                return;
            }

            var node = list.First;
            while(null != node)
            {
                node.Value.Value.Deactivate();
                node = node.Next;
            }

            Buffs.Clear();
        }

        /// <summary>
        /// Simulates each buff and drops it once it reports inactive, reading the next node before
        /// removal so the walk continues. Expired buffs are not deactivated here.
        /// </summary>
        protected void SimulateBuffs()
        {
            LinkedList<KeyValuePair<int, Buff>> list = Buffs.LinkedList;
            if(list.First == null)
            {
                return;
            }

            var node = list.First;

            while(null != node)
            {
                node.Value.Value.Simulate();

                if(!node.Value.Value.Active)
                {
                    var next = node.Next;
                    Buffs.Remove(node);
                    node = next;
                }
                else
                {
                    node = node.Next;
                }
            }
        }

        /// <summary>
        /// Filled from the GameObject's ActiveAbility components in Initialize.
        /// </summary>
        protected List<ActiveAbility> activeAbilities = new List<ActiveAbility>();

        public void LateSimulate()
        {

        }
        #endregion

        /// <summary>
        /// Appends the ability, then sets it up; RemovePassiveAbility takes it out and deactivates
        /// it.
        /// </summary>
        public void AddPassiveAbility(PassiveAbility ability)
        {
            passiveAbilities.Add(ability);
            ability.Setup(this);
        }
        
        public void RemovePassiveAbility(PassiveAbility ability)
        {
            passiveAbilities.Remove(ability);
            ability.Deactivate();
        }

        /// <summary>
        /// Only the body is deactivated; flags, buffs and abilities are left as they are.
        /// </summary>
        public void Deactivate()
        {
            this.Body.Deactivate();
        }
    }
}
