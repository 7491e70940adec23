/*
 * Drives the samurai's basic-attack effects. A cast with UseBlink spawns a standalone blink effect
 * at the samurai's current position and activates the attached _blinkEffect1, which
 * OnCastingEffect later replays. A cast without blink replays the shared CastingEffect. An
 * interruption hides whichever effect that cast used, and a normal stop hides both.
 */
using UnityEngine;

namespace Lockstep
{
    public class SamuraiAttackEffectControler : EffectControler
    {
        [SerializeField]
        private GameObject _blinkEffect;
        [SerializeField]
        private GameObject _blinkEffect1;

        public override void Initialize(LSAgent agent)
        {
            // Every handler below casts the skill to LockAttackAbility and reads UseBlink from it.
            AttackDamageAbility ability = agent.AttackAbility;
            OnInitialize(ability);
            NsEffectManager.SetReplayEffect(_blinkEffect1);
        }

        protected override void OnCasting(ActiveAbility skill)
        {
            LockAttackAbility lockSkill = skill as LockAttackAbility;
            if (lockSkill.UseBlink)
            {
                GameObject go = GameObject.Instantiate<GameObject>(_blinkEffect);
                // With no parent and a world position, the spawned blink effect stays at the
                // starting spot when the samurai moves.
                go.transform.parent = null;
                go.transform.position = this.gameObject.transform.position;
                go.transform.rotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                NsEffectManager.SetActiveRecursively(go, true);
                LSEffect effect = go.GetComponent<LSEffect>();
                effect.Setup(string.Empty);
                effect.Initialize();

                NsEffectManager.SetActiveRecursively(_blinkEffect1, true);
            }
            else
            {
                NsEffectManager.RunReplayEffect(CastingEffect, true);
            }

        }

        /// <summary>
        /// Only a blink cast has a follow-up effect; a cast without blink shows nothing more here.
        /// </summary>
        protected override void OnCastingEffect(ActiveAbility skill)
        {
            LockAttackAbility lockSkill = skill as LockAttackAbility;
            if (lockSkill.UseBlink)
            {
                NsEffectManager.RunReplayEffect(_blinkEffect1, true);
            }

        }

        protected override void OnCastingInterrupted(ActiveAbility skill)
        {
            LockAttackAbility lockSkill = skill as LockAttackAbility;
            if (lockSkill.UseBlink)
            {
                NsEffectManager.SetActiveRecursively(_blinkEffect1, false);
            }
            else
            {
                NsEffectManager.SetActiveRecursively(CastingEffect, false);
            }
        }

        protected override void OnStopCasting(ActiveAbility skill)
        {
            NsEffectManager.SetActiveRecursively(CastingEffect, false);
            NsEffectManager.SetActiveRecursively(_blinkEffect1, false);
        }
    }
}
