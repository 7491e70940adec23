/*
 * Flags the target as attacked while the buff is active and clears the flag on deactivation,
 * except on a dead target, which keeps the flag.
 */
using Configuration;
using UnityEngine;

namespace Lockstep
{
    public class BeHitBuff : Buff
    {
        protected override void OnInitialize()
        {
            Target.IsAttacked = true;
        }
        
        protected override void OnDeactivate(LSAgent Target)
        {
            if (Target.IsDead)
            {
                return;
            }
            Target.IsAttacked = false;
        }
    }

}
