/*
 * Heals the agent for a percentage of the damage each normal hit deals, with the percentage set
 * per level from Effect1. When the heal succeeds, a heal effect is spawned as a child of the agent
 * at its origin.
 */
using UnityEngine;

namespace Lockstep
{
    //造成伤害c%回血
    public class VampiricAuraAbility : PassiveAbility
    {
        private int _increaseHp;

        protected override void OnSetup()
        {
            _agent.RegisterLogicEvent<LSAgent.HitTargetFunction>(AgentLogicEvent.HitTarget, OnHitTarget);
        }

        protected override void OnLevelChanged(PassiveSkill param)
        {
            _increaseHp = (FixedMath.ToInt(param.Effect1 * 100 + FixedMath.Half));

        }

        protected override void OnDeactivate()
        {
            _agent.UnRegisterLogicEvent<LSAgent.HitTargetFunction>(AgentLogicEvent.HitTarget, OnHitTarget);
        }

        protected void OnHitTarget(LSAgent target ,ref long damge , DamageType damageType)
        {
            if (damageType != DamageType.Normal) return;
            // The damage is the value this handler receives through its ref argument. With a
            // percentage of 15, a hit of 200 heals 200*15/100 = 30, and integer division drops any
            // fraction.
            long incVal = damge * _increaseHp / 100;
            if (_agent.OnHealHP(incVal))
            {
                GameObject go = GameObject.Instantiate(ResourcesManager.ResourcesLoad("GameEffect/Buff_huixue")) as GameObject;
                go.transform.SetParent(_agent.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                LSEffect effect = go.GetComponent<LSEffect>();
                effect.Setup(string.Empty);
                effect.Initialize();
            }
        }
    }
}
