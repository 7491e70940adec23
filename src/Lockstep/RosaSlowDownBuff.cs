/*
 * Lowers the target's velocity modifier by SlowDown times its base velocity, using FixedMath
 * multiplication. On deactivation it adds the same product back, unless the target is dead.
 */
using Configuration;
using UnityEngine;

namespace Lockstep
{
    public class RosaSlowDownBuff : Buff
    {
        /// <summary>
        /// A fixed-point factor applied to Velocity.Base, unlike the flat amount used by
        /// SpeedUpBuff.
        /// </summary>
        public long SlowDown;
        
        protected override void OnInitialize()
        {
            IsRefresh = true;
            Target.Velocity.Modifier -= FixedMath.Mul(Target.Velocity.Base, SlowDown);
        }
        protected override void OnDeactivate(LSAgent Target)
        {
            if (Target.IsDead)
            {
                return;
            }
            Target.Velocity.Modifier += FixedMath.Mul(Target.Velocity.Base, SlowDown);
        }
    }

}
