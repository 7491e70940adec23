/*
 * Serves as the base for per-agent skill effect views: subclasses call OnInitialize from
 * Initialize to point an ability's casting callbacks at these virtual handlers. By default, the
 * casting effect plays when the ability reaches its effect stage and is hidden on interrupt or
 * stop.
 */
using UnityEngine;
using System.Collections.Generic; using Lockstep;

namespace Lockstep
{
   public class EffectControler : MonoBehaviour   //技能表现控制器,本质就是绑定MonoBehavior的UpdateFunction，使特效会随其代理的技能状态的变化而变化
    {
        [SerializeField]protected GameObject CastingEffect;

        public virtual void Initialize(LSAgent agent)
        {
        }
        //Hook up all the function,该函数用来首先建立技能状态与特效状态之间的关系
        protected void OnInitialize(ActiveAbility ability)
        {
            // These are plain assignments rather than +=, so any handler already stored in these
            // callbacks is replaced, and only the last controller to initialize receives them.
            ability.onCasting = OnCasting;
            ability.onCastingEffect = OnCastingEffect;
            ability.onCastingInterrupted = OnCastingInterrupted;
            ability.onStopCasting = OnStopCasting;
            NsEffectManager.SetReplayEffect(CastingEffect);
        }

        protected virtual void OnCasting(ActiveAbility skill)
        {

        }
		protected virtual void OnCastingEffect(ActiveAbility skill)
		{
            NsEffectManager.RunReplayEffect(CastingEffect, true);
		}

        protected virtual void OnCastingInterrupted(ActiveAbility skill)
        {
            NsEffectManager.SetActiveRecursively(CastingEffect, false);
        }

        protected virtual void OnStopCasting(ActiveAbility skill)
        {
            NsEffectManager.SetActiveRecursively(CastingEffect, false);
        }
    }
}
