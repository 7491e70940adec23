/*
 * Adds Effect1 times the agent's base velocity to the velocity modifier. The previous bonus is
 * removed first, so level changes replace it instead of stacking.
 */
using UnityEngine;

namespace Lockstep
{
    //移速增加
    public class RunFasterAbility : PassiveAbility
    {
        private long _increaseSpeed;

        protected override void OnLevelChanged(PassiveSkill param)
        {
            _agent.Velocity._modifier -= _increaseSpeed;
            _increaseSpeed = FixedMath.Mul(_agent.Velocity._base , param.Effect1);
            _agent.Velocity._modifier += _increaseSpeed;
        }

        protected override void OnReset()
        {
            _increaseSpeed = 0;
        }
    }
}
