/*
 * Passive ability that gives each target its agent hits a hit-reaction buff under id 0 for the
 * serialized frame duration, skipping dead, stunned or super-armored targets.
 */
using UnityEngine;

namespace Lockstep
{
    public class HitAgentAbility : PassiveAbility
    {
        [SerializeField][FrameCount] private int duration;

        protected override void OnSetup()
        {
            _agent.RegisterLogicEvent<LSAgent.HitTargetFunction>(AgentLogicEvent.HitTarget, HitTarget);
        } 
    
        private void HitTarget(LSAgent target, ref long damage, DamageType damageType)
        {
            if(target.IsDead || target.IsStuned || target.IsSuperArmor)
            {
                return;
            }

            // If the target already holds buff 0, AddBuff keeps that one and refreshes it if
            // allowed.
            BeHitBuff buff = new BeHitBuff();
            target.AddBuff(0, duration, buff);
        }

        protected override void OnDeactivate()
        {
            _agent.UnRegisterLogicEvent<LSAgent.HitTargetFunction>(AgentLogicEvent.HitTarget, HitTarget);
        }
    }
}
