/*
 * Adds the skill level's Effect1 as a flat bonus to the agent's damage modifier.
 */
using UnityEngine;

namespace Lockstep
{
    //+攻击力
    public class IncreaseAttackAbility : PassiveAbility
    {
        private long _increaseAttack;

        protected override void OnLevelChanged(PassiveSkill param)
        {
            // The old bonus is taken out before the new one goes in, so level changes replace the
            // bonus instead of stacking it. OnReset zeroes the stored value, so the next change
            // subtracts nothing.
            _agent.Damage._modifier -= _increaseAttack;
            _increaseAttack = param.Effect1;
            _agent.Damage._modifier += _increaseAttack;
        }

        protected override void OnReset()
        {
            _increaseAttack = 0;
        }
    }
}
