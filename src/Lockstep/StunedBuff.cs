/*
 * Marks the target stunned and shows a stun effect. The effect is parented to a child named
 * StunedPoint when the target has one, and to the target's root otherwise. Deactivation clears the
 * stun flag unless the target is dead, and always destroys the effect.
 */
using UnityEngine;

namespace Lockstep
{
    public class StunedBuff : Buff
    {
        protected GameObject stunedEffect;
        
        protected override void OnInitialize()
        {
            IsRefresh = true;
            Exclusions = new[] {0};
            Target.IsStuned = true;

            stunedEffect = GameObject.Instantiate(ResourcesManager.ResourcesLoad("GameEffect/buff_yunxuan")) as GameObject;
            // Transform.Find checks only the target's direct children for the name StunedPoint.
            Transform targetTransform = Target.transform.Find("StunedPoint");
            if (null != targetTransform)
            {
                stunedEffect.transform.SetParent(targetTransform);
            }
            else
            {
                stunedEffect.transform.SetParent(Target.transform);
            }
            // Zeroed after parenting, so the effect sits exactly on whichever anchor was chosen.
            stunedEffect.transform.localPosition = Vector3.zero;
            stunedEffect.transform.localRotation = Quaternion.identity;
        }

        protected override void OnDeactivate(LSAgent Target)
        {
            if (Target.IsDead)
            {
                DestroyEffect();
                return;
            }
            
            Target.IsStuned = false;
            DestroyEffect();
        }

        private void DestroyEffect()
        {
            if (stunedEffect != null)
            {
                // Destroy waits for the end of the frame, so detaching and deactivating first
                // removes the effect at once.
                stunedEffect.transform.parent = null;
                stunedEffect.SetActive(false);
                GameObject.Destroy(stunedEffect);
            }
        }
    }
}
