/*
 * Shows a different casting effect for each step of a three-step blade attack combo. Initialize
 * points the agent's attack ability callbacks at these handlers through OnInitialize, then
 * prepares the two extra effects for replay. OnCasting chooses which effect to play from the
 * ability's IndexOfAttack, and both interruption and stopping hide all three effects.
 */
using UnityEngine;
using System.Collections.Generic; using Lockstep;

namespace Lockstep
{
    public class BladeAttackEffectControler : EffectControler//控制异想斩的Effect表现
    {
        [SerializeField] private GameObject CastingEffect1;
        [SerializeField] private GameObject CastingEffect2;

        public override void Initialize(LSAgent agent)
        {
            AttackDamageAbility ability = agent.AttackAbility;
            OnInitialize(ability);
            NsEffectManager.SetReplayEffect(CastingEffect1);
            NsEffectManager.SetReplayEffect(CastingEffect2);
        }

        protected override void OnCasting(ActiveAbility skill)
        {
            BladeAttackAbility attackAbility = skill as BladeAttackAbility;       
            // Index 0 plays the inherited CastingEffect, and 1 and 2 play the extra effects; any
            // other index plays nothing.
            switch (attackAbility.IndexOfAttack)
            {
                case 0:
                    NsEffectManager.RunReplayEffect(CastingEffect, true);
                    break;
                case 1:
                    NsEffectManager.RunReplayEffect(CastingEffect1, true);
                    break;
                case 2:
                    NsEffectManager.RunReplayEffect(CastingEffect2, true);
                    break;
            }
           
        }

        /// <summary>
        /// Left empty so the base handler's replay of CastingEffect at the effect stage does not
        /// play on top of the one chosen in OnCasting.
        /// </summary>
        protected override void OnCastingEffect(ActiveAbility skill)
        {
           
        }

        protected override void OnCastingInterrupted(ActiveAbility skill)
        {
           NsEffectManager.SetActiveRecursively(CastingEffect,false);
           NsEffectManager.SetActiveRecursively(CastingEffect1,false);
           NsEffectManager.SetActiveRecursively(CastingEffect2,false);
        }

        protected override void OnStopCasting(ActiveAbility skill)
        {
          NsEffectManager.SetActiveRecursively(CastingEffect,false);
           NsEffectManager.SetActiveRecursively(CastingEffect1,false);
           NsEffectManager.SetActiveRecursively(CastingEffect2,false);
        }
    }
}
