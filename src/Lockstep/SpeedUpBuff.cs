/*
 * Adds a flat SpeedUp to the target's velocity modifier and attaches a trail effect at the
 * target's origin. On deactivation it removes the bonus, unless the target is dead, and always
 * destroys the effect.
 */
using UnityEngine;

namespace Lockstep
{
    public class SpeedUpBuff : Buff
    {
        /// <summary>
        /// A flat amount added to the modifier, not a factor of the base velocity.
        /// </summary>
        public long SpeedUp { get; set; }

        protected GameObject SpeedUpEffect;
        
        protected override void OnInitialize()
        {
            IsRefresh = true;
            Target.Velocity.Modifier += SpeedUp;

            SpeedUpEffect = GameObject.Instantiate(ResourcesManager.ResourcesLoad("GameEffect/Buff_jiasu_tuowei")) as GameObject;
            SpeedUpEffect.transform.SetParent(Target.transform);
            SpeedUpEffect.transform.localPosition = Vector3.zero;
            SpeedUpEffect.transform.localRotation = Quaternion.identity;
        }

        protected override void OnDeactivate(LSAgent Target)
        {
            if (Target.IsDead)
            {
                DestroyEffect();
                return;
            }

            Target.Velocity.Modifier -= SpeedUp;
            DestroyEffect();
        }

        private void DestroyEffect()
        {
            if(SpeedUpEffect != null)
            {
                // Destroy takes effect only at the end of the frame, so the effect is detached and
                // deactivated first to remove it from the target at once.
                SpeedUpEffect.transform.parent = null;
                SpeedUpEffect.SetActive(false);
                GameObject.Destroy(SpeedUpEffect);
            }
        }
    }
}
