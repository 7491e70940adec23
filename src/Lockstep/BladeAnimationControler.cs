/*
 * Extends the default animator controller so each attack also sets an AttackBlend float chosen by
 * the attack's combo index.
 */
using UnityEngine;

namespace Lockstep
{
    public class BladeAnimationControler : AgentAnimationControler
    {
        private const int MaxAttackAnimNum = 3;
        private int AttackBlend;
        public override void Initialize(LSAgent agent)
        {
            base.Initialize(agent);
            AttackBlend = Animator.StringToHash("AttackBlend");
        }

        protected override void OnAgentAttack(IEvent evt)
        {
            base.OnAgentAttack(evt);
            float MaxAnimBlendValue = 0.5f;
            BladeAttackAbility ability=evt.data as BladeAttackAbility;
            // Index times 0.5 maps attacks 0, 1 and 2 to blend values 0, 0.5 and 1.0.
            _animator.SetFloat(AttackBlend, ability.IndexOfAttack*MaxAnimBlendValue);
        }
    }
}
