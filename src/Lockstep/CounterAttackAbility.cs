/*
 * Counter attack that makes the agent immune to damage from Prepare until the cast ends or is
 * interrupted. On Effect it applies AOE skill damage of Damage within _radius around the agent.
 * The ability passes itself to the damage effect, so OnHitTarget can slow each target that is hit.
 * Damage, SlowDown and SlowDownDuration are set from outside.
 */
using UnityEngine;
using Lockstep;

namespace Lockstep
{
    public class CounterAttackAbility : ActiveAbility
    {
        [SerializeField, FixedNumberAttribute()]
        private long _radius;

        public long Radius
        {
            set { _radius = value; }
        }


        public long Damage { get; set; }
        [SerializeField]private DamageEffect _damgeEffect;

        public long SlowDown
        {
            get; set;
        }
        public int SlowDownDuration
        {
            get; set;
        }
        protected override bool OnEnterPrepare()
        {
            _agent.ViewEventMgr.DispatchEvent(ViewEvent.OnCounterAttack, this);
            _agent.IsDamageImmunity = true;
            return true;
        }
        protected override void OnEnterEffect()
        {
            base.OnEnterEffect();
            _damgeEffect.Setup(_agent, this.Damage, _agent.Body.Position, _agent.Body.Forward, DamageType.Skill, null, _radius, this);
            _damgeEffect.IsAOE = true;
            _damgeEffect.Apply();
            // IsAOE is turned back off after Apply, so the effect is left in single-target mode.
            _damgeEffect.IsAOE = false;
        }
        protected override void OnStopCast()
        {
            base.OnStopCast();
            _agent.IsDamageImmunity = false;
        }
        protected override void OnInterrupted()
        {
            base.OnInterrupted();
            _agent.IsDamageImmunity = false;
        }
        public override void OnHitTarget(LSAgent target)
        {
            // Dead targets get no slow. A live target gets a RosaSlowDownBuff lasting
            // SlowDownDuration.
            if (target.IsDead)
                return;
            RosaSlowDownBuff buff = new RosaSlowDownBuff();
            buff.SlowDown = this.SlowDown;
            target.AddBuff(BuffID.RosaSkill2Slowdown, this.SlowDownDuration, buff);
        }
    }
}
