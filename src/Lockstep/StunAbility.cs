/*
 * On each normal hit against a target that is alive and has no super armor, rolls a random number
 * and applies a stun buff of the level's duration if the roll passes. The probability is also
 * exposed for display.
 */
using UnityEngine;

namespace Lockstep
{
	//击中 眩晕
	public class StunAbility : PassiveAbility
	{
        [SerializeField]
        [FixedProbability(0,100)]
        private int probability;
        [SerializeField]
        [FrameCount(false)]
        private int duration;
        public int Probability
        {
            get
            {
                return probability;
            }
        }

        protected override void OnSetup()
        {
            _agent.RegisterLogicEvent<LSAgent.HitTargetFunction>(AgentLogicEvent.HitTarget, HitTarget);
        }

        protected override void OnLevelChanged(PassiveSkill param)
        {
            probability = FixedMath.ToInt(param.Effect1 * 100 + FixedMath.Half);
            duration = FixedMath.ToInt(param.Effect2 * LockstepManager.FrameRate);

        }

        void HitTarget(LSAgent target, ref long damage, DamageType damageType)
        {
            if (damageType != DamageType.Normal) return;
            if (target.IsDead || target.IsSuperArmor) return;

            // The test is probability >= roll, so a probability of 30 succeeds on any roll up to
            // 30.
            int roll = RandRange.RangedRandom(0, 101); 
            if (probability >= roll)
            {
                // A new buff instance is created for each stun, so separate targets never share
                // one.
                StunedBuff buff = new StunedBuff();
                target.AddBuff(BuffType.Stunned, duration,buff);
            }
		}

        protected override void OnDeactivate()
        {
            _agent.UnRegisterLogicEvent<LSAgent.HitTargetFunction>(AgentLogicEvent.HitTarget, HitTarget);
        }
    }
}
