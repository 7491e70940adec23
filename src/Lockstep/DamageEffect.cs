/*
 * Applies one hit of damage for a caster, either to a single target passed to Setup or to every
 * hero found inside a circular body around a position. Setup must run before Apply: it stores the
 * caster, damage and options, and for area hits it builds the body and the cosine limit used by
 * the sector test. Apply sends single targets to CauseDamage, and everything else to ApplayDamage,
 * which filters candidates through IsCanCauseDamage. CauseDamage rolls a critical hit, lets the
 * target and the casting ability react, reports kills, and shows numbers only when the local agent
 * is involved.
 */
using UnityEngine;

namespace Lockstep
{
    public class DamageEffect : Effect
    {
        private LSAgent _agent = null;

        [SerializeField]
        private bool _isAOE;
        [SerializeField]
        [FixedNumber]
        private long _damage = 0;
        [SerializeField]
        private DamgeRangeType _type;
        [SerializeField]
        private Vector2d _forward;
        [SerializeField]
        [FixedNumber]
        private long _angle;
        [SerializeField]
        [FixedNumber]
        private long _range;
        [SerializeField]
        private Vector2d _position;


        /// <summary>
        /// This is the cosine of half the sector angle. A candidate whose direction, dotted with
        /// the caster's forward, is at least this value counts as inside the sector.
        /// </summary>
        private long _maxAttakAngle;

        private LSAgent _target = null;
        private LSBody _body;
        private DamageType _damageType;
        private ActiveAbility _castingAbility;
        /// <summary>
        /// A scratch vector reused for every sector test, so no new vector is made per candidate.
        /// </summary>
        private Vector2d _angeFromOther = new Vector2d();

        public bool IsAOE
        {
            get { return _isAOE; }
            set { _isAOE = value; }
        }

        public long Damage
        {
            get { return _damage; }
        }

        public DamgeRangeType Type
        {
            get { return _type; }
        }

        public Vector2d Forward
        {
            get { return _forward; }
        }

        public long Angle
        {
            get { return _angle; }
        }

        public long Range
        {
            get { return _range; }
        }

        public Vector2d Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public void Setup(LSAgent agent, long damage, Vector2d position, Vector2d forward,
            DamageType damageType = DamageType.Normal, LSAgent target = null, long range = 0, ActiveAbility castingAbility = null)
        {
            _agent = agent;
            _position = position;
            _forward = forward;
            _target = target;
            _damage = damage;
            _damageType = damageType;
            _castingAbility = castingAbility;
            // A single target needs no collision body or sector limit, so setup stops here.
            if (_target != null)
            {
                return;
            }
            // The radius comes from the range argument if it is non-zero, otherwise from the
            // serialized _range. It is set only when the body is first built; later calls only
            // move the body.
            if (_body == null)
            {
                _body = new LSBody();
                _body.Shape = ColliderType.Circle;
                if (range != 0)
                {
                    _body.Radius = range;
                }
                else
                {
                    _body.Radius = _range;
                }
            }
            _body.Position = position;
            _body.BuildChangedValues();

            // For example, a 90 degree _angle gives a limit of cos 45°, about 0.707 in fixed
            // point.
            _maxAttakAngle = FixedMath.Trig.Cos(FixedMath.Trig.Deg2Rad(_angle / 2));
        }

        protected bool IsCanCauseDamage(LSAgent other)
        {
            if (other.IsDead || other.IsDamageImmunity)
            {
                return false;
            }

            // A circle accepts every living, non-immune candidate the scan returned.
            if (_type == DamgeRangeType.Circle)
            {
                return true;
            }
            else if (_type == DamgeRangeType.Sector)
            {
                // The direction is measured from the caster's body, not from the effect's
                // _position.
                long x = other.Body._position.x - _agent.Body._position.x;
                long y = other.Body._position.y - _agent.Body._position.y;
                _angeFromOther.x = x;
                _angeFromOther.y = y;
                
                _angeFromOther.Normalize();
                long cosToOther = _angeFromOther.Dot(_agent.Body.Forward);

                if ((cosToOther - FixedMath.One) >= 32L || cosToOther >= _maxAttakAngle)
                {
                    return true;
                }

            }

            return false;
        }

        protected void ApplayDamage()
        {
            var list = LSUtility.ScanAllTargets(_agent.Body.ID, _body, !_isAOE,LSLayer.Hero,true);
            for (int i = 0; i < list.Count; ++i)
            {
                var target = list[i].Agent;
                if (target == null)
                {
                    continue;
                }
                if (!IsCanCauseDamage(target))
                {
                    continue;
                }
                CauseDamage(target);
            }
        }

        protected void CauseDamage(LSAgent target)
        {
            
            // Each target gets its own copy of the damage: the crit roll may scale it and OnHit
            // takes it by reference, so the amount shown and reported is what remains after both.
            long damage = _damage;
            bool isCrit = ApplyDamageCrit(ref damage);
            target.OnHit(ref damage, _agent);

            if (null != _castingAbility)
            {
                _castingAbility.OnHitTarget(target);
            }

            // BeKilled runs straight after the hit. KillAgent runs later, after the damage
            // numbers, and only if HP is still at or below zero.
            if (target.HP.HealthAmount <= 0)
            { 
                target.BeKilled(_agent); 
            }

            if (damage > 0)
            {
                _agent.HitTarget(target, ref damage, _damageType);

                AgentManager am = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
                #region ATTACH DAMAGE UI
                // Damage numbers appear only when the local player dealt or took the hit.
                if (_agent.GlobalID == am.LocalAgentId || target.GlobalID == am.LocalAgentId)
                {
                    DamageTextManager dtm = ManagerContext.GetManager(Managers.DamageTextManager) as DamageTextManager;
                    dtm.PlayDamage(FixedMath.RoundToInt(damage), target, isCrit);
                }

                #endregion
            }
            if (target.HP.HealthAmount <= 0)
            {
                _agent.KillAgent(target);
            }
        }

        private bool ApplyDamageCrit(ref long damage)
        {
            //非普通攻击无视暴击
            if (_damageType != DamageType.Normal)
            {
                return false;
            }

            int critProp = (int)_agent.CritProp.Value;
            if(critProp <= 0){
                return false;
            }

            // For example, with critProp 30 a roll of 25 crits and damage is multiplied by
            // CritEffect, while a roll of 31 does not crit.
            int rate = Lockstep.RandRange.RangedRandom(0, 101);
            if (critProp >= rate)
            {
                damage = FixedMath.Mul(damage, _agent.CritEffect.Value);
                return true;
            }
            return false;
        }

        public override void Apply()
        {
            // This path bypasses IsCanCauseDamage, so dead or immune single targets are rejected
            // here instead.
            if (_target != null)
            {
                if (_target.IsDamageImmunity || _target.IsDead)
                {
                    return;
                }
                CauseDamage(_target);
            }
            else
            {
                ApplayDamage();
            }
        }
    }
}
