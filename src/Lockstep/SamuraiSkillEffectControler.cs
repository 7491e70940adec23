/*
 * Binds the base effect handling to the agent's SkillAbility with no changes.
 */
using UnityEngine;

namespace Lockstep
{
    public class SamuraiSkillEffectControler : EffectControler
    {
        public override void Initialize(LSAgent agent)
        {
            SkillAbility ability = agent.SkillAbility;
            OnInitialize(ability);
        }
    }
}
