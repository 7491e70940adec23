/*
 * Heals the agent by the level's Effect1 after it has neither moved nor turned for a run of
 * simulation steps. When the heal succeeds, it shows a heal effect on the agent and notifies
 * views. The countdown then restarts.
 */
using UnityEngine;

namespace Lockstep
{
	//静止 回血
	public class RecoverHpWhenMotionless : PassiveAbility
    {
        private long _recoverHP;
        private int _durantion;
        private int _timer;

        protected override void OnSetup()
        {
            // The countdown length is fixed at 20 steps here and is not taken from the skill
            // parameters.
            _durantion = 20;
            _timer = _durantion;
            _agent.RegisterLogicEvent<LSAgent.OnSimulateFunction>(AgentLogicEvent.OnSimulate, OnSimulate);
        }

        protected override void OnLevelChanged(PassiveSkill param)
        {
            _recoverHP = param.Effect1;
        }

        protected override void OnDeactivate()
        {
             _agent.UnRegisterLogicEvent<LSAgent.OnSimulateFunction>(AgentLogicEvent.OnSimulate, OnSimulate);

        }

        private void OnSimulate()
        {
            if (_agent.IsDead) return;
            // Any move or turn restarts the countdown, so a heal needs 20 still steps in a row.
            if (_agent.Body.PositionChangedBuffer || _agent.Body.RotationChangedBuffer)
            {
                _timer = _durantion;
                return;
            }
            // The timer resets after every attempt, whether or not the heal succeeds. An agent
            // that stays still therefore tries to heal at steps 20, 40, 60 and so on.
            _timer--;
            if (_timer<=0)
            {
                if (_agent.OnHealHP(_recoverHP))
                {
                    GameObject go = GameObject.Instantiate(ResourcesManager.ResourcesLoad("GameEffect/Buff_huixue")) as GameObject;
                    go.transform.SetParent(_agent.transform);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    LSEffect effect = go.GetComponent<LSEffect>();
                    effect.Setup(string.Empty);
                    effect.Initialize();

                    _agent.ViewEventMgr.DispatchEvent((int)ActorEvents.PROPERTY_CHANGED, _agent);
                }
                _timer = _durantion;
            }
        }

    }
}
