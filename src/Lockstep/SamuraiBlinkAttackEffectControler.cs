/*
 * Binds effect handling to the BlinkAttack ability held by the samurai's LockAttackAbility. It
 * shows nothing when the cast starts and replays CastingEffect when the casting effect fires.
 */
using UnityEngine;

namespace Lockstep
{
    public class SamuraiBlinkAttackEffectControler : EffectControler
    {

        public override void Initialize(LSAgent agent)
        {
            LockAttackAbility lockSkill = agent.AttackAbility as LockAttackAbility;
            OnInitialize(lockSkill.BlinkAttack);
        }

        protected override void OnCasting(ActiveAbility skill)
        {

        }

        protected override void OnCastingEffect(ActiveAbility skill)
        {
            NsEffectManager.RunReplayEffect(CastingEffect, true);

        }
    }
}
