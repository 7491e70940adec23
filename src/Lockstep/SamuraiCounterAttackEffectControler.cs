/*
 * Binds effect handling to the CounterAttack ability, reached by casting the agent's skill ability
 * to SamuraiSkillAbility.
 */
using UnityEngine;

namespace Lockstep
{
    public class SamuraiCounterAttackEffectControler : EffectControler
    {
        public override void Initialize(LSAgent agent)
        {
            SamuraiSkillAbility ability = agent.SkillAbility as SamuraiSkillAbility;
            CounterAttackAbility counterAttack = ability.CounterAttack;
            OnInitialize(counterAttack);
        }
    }
}
