/*
 * Plays an area effect for the agent's skill when its casting reaches the post stage. Initialize
 * hooks the base handlers, then assigns its own OnCastingPost to the ability and remembers the
 * effect's original parent. The effect is detached, placed in front of the agent at the ability's
 * DamageOffset, and played; after 2 seconds it is hidden and reparented. The other handlers are
 * overridden as empty, so no casting effect plays.
 */
using UnityEngine;
using System.Collections.Generic; using Lockstep;

namespace Lockstep
{
    public class BladeSkillEffectControler : EffectControler  //锁链操控的技能表现控制器 SwordStorm
    {
        [SerializeField] private GameObject AOEEffect1;
        Transform Parent;

        public override void Initialize(LSAgent agent)
        {
            SkillAbility ability = agent.SkillAbility;
            OnInitialize(ability);
            ability.onCastingPost = OnCastingPost;
            Parent=AOEEffect1.transform.parent;
            NsEffectManager.SetReplayEffect(AOEEffect1);
        }

        //Override CastingPost Function Instead 
        void OnCastingPost(ActiveAbility skill)
        {
            BladeSkillAbility skillAbility = skill as BladeSkillAbility;
            // The effect is detached so it stays at the cast point while the agent moves. Its
            // position is the agent position plus Forward scaled by DamageOffset, with identity
            // rotation and unit scale.
            AOEEffect1.transform.parent=null;
            AOEEffect1.transform.position = gameObject.transform.position+(skillAbility.Agent.Body.Forward*skillAbility.DamageOffset).ToVector3();
            AOEEffect1.transform.rotation = Quaternion.identity;
            AOEEffect1.transform.localScale = Vector3.one;
            NsEffectManager.RunReplayEffect(AOEEffect1, true);
            // After two seconds, OnAOEEffectEnd hides the effect and reparents it so it can be
            // reused on the next cast.
            VPTimer.In(2, OnAOEEffectEnd);
        }
        //hide is ok
        void OnAOEEffectEnd()
        {
            NsEffectManager.SetActiveRecursively(AOEEffect1, false);  
            AOEEffect1.transform.parent=Parent; 
        }
        //override base function
        protected override void OnCasting(ActiveAbility skill)
        {

        }
        //uneffective function
		protected override void OnCastingEffect(ActiveAbility skill)
		{

		}

        protected override void OnCastingInterrupted(ActiveAbility skill)
        {

        }

        protected override void OnStopCasting(ActiveAbility skill)
        {

        }
    }
}
