/*
 * Adds the skill's first effect, times 100 and rounded, to the agent's crit modifier, first taking
 * off the previous level's amount so only the current level's amount stays applied.
 */
using UnityEngine;

namespace Lockstep
{
    public class AttackCritAbility : PassiveAbility
    {
        private int _prop;

        public int Prop { get { return _prop; } }

        protected override void OnLevelChanged(PassiveSkill param)
        {
            _agent.CritProp._modifier -= _prop;
            _prop = FixedMath.ToInt(param.Effect1 * 100 + FixedMath.Half);
            _agent.CritProp._modifier += _prop;
        }

        protected override void OnReset()
        {
            _prop = 0;
        }

        protected override void OnDeactivate()
        {
        }
    }
}
