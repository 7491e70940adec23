/*
 * Adds the level's Effect1 to the agent's maximum health, taking off the previous bonus first so
 * level changes replace it. Views then get a property-changed event.
 */
using UnityEngine;

namespace Lockstep
{
    //+生命
    public class IncreaseHPAbility : PassiveAbility
    {
        private long _increaseHP;

        protected override void OnLevelChanged(PassiveSkill param)
        {
            _agent.HP.MinusMaxHealth(_increaseHP);
            _increaseHP = param.Effect1;
            _agent.HP.AddMaxHealth(_increaseHP);
            _agent.ViewEventMgr.DispatchEvent((int)ActorEvents.PROPERTY_CHANGED, _agent);
        }

        protected override void OnReset()
        {
            _increaseHP = 0;
        }
    }
}
