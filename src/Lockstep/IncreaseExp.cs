/*
 * Raises every experience gain by a percentage. OnSetup subscribes to the agent's add-experience
 * event, and each level change sets the percentage from Effect1. The handler then enlarges the
 * gain in place through its ref argument.
 */
using UnityEngine;

namespace Lockstep
{
    //获得经验+c%
    public class IncreaseExp : PassiveAbility
    {
        private int _increaseExp;

        protected override void OnSetup()
        {
            _agent.RegisterLogicEvent<HeroAgent.OnAddExp>(AgentLogicEvent.OnAddExp,OnAddExp);
        }

        protected override void OnLevelChanged(PassiveSkill param)
        {
            _increaseExp = (FixedMath.ToInt(param.Effect1 * 100 + FixedMath.Half));

        }

        protected override void OnDeactivate()
        {
            _agent.UnRegisterLogicEvent<HeroAgent.OnAddExp>(AgentLogicEvent.OnAddExp, OnAddExp);
        }

        protected void OnAddExp(ref int ExpAdd)
        {
            // Integer math truncates. With a percentage of 10, a gain of 15 adds 15*10/100 = 1, so
            // the gain becomes 16.
            ExpAdd += ExpAdd * _increaseExp / 100;
        }
    }
}
