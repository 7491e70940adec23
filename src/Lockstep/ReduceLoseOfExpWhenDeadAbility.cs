/*
 * Shrinks the experience lost on death by a percentage taken from Effect1. It subscribes to the
 * agent's lose-experience event and cuts the loss in place through the ref argument.
 */
using UnityEngine;

namespace Lockstep
{
    //死亡所有经验减少c%
    public class ReduceLoseOfExpWhenDeadAbility : PassiveAbility
    {
        private int _reduceLoseExp;

        protected override void OnSetup()
        {
            _agent.RegisterLogicEvent<HeroAgent.OnLoseExp>(AgentLogicEvent.OnLostExp, OnLoseExp);
        }

        protected override void OnLevelChanged(PassiveSkill param)
        {
            _reduceLoseExp = (FixedMath.ToInt(param.Effect1 * 100 + FixedMath.Half));

        }

        protected override void OnDeactivate()
        {
            _agent.UnRegisterLogicEvent<HeroAgent.OnLoseExp>(AgentLogicEvent.OnLostExp, OnLoseExp);
        }

        protected void OnLoseExp(ref int nLoseExp)
        {
            // With a percentage of 30, a loss of 200 drops by 60 to 140. Integer division
            // truncates any fraction.
            nLoseExp -= nLoseExp * _reduceLoseExp / 100;
        }
    }
}
