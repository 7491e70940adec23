/*
 * Grants a timed speed buff each time the agent kills a target. On level change, the bonus is set
 * to Effect1 times the agent's base velocity and the buff length to Effect2 times 20. Deactivate
 * takes the kill handler off again.
 */
using UnityEngine;

namespace Lockstep
{
    //击倒怪物提升速度
    public class IncreaseSpeedWhenKill : PassiveAbility
    {
        private long _increaseSpeed;
        private int _duration;
        private SpeedUpBuff _buff = new SpeedUpBuff();

        protected override void OnSetup()
        {
            base.OnSetup();
            _agent.RegisterLogicEvent<LSAgent.OnKillTargetFunction>(AgentLogicEvent.KillTarget, OnKillTarget);
        }

        protected override void OnDeactivate()
        {
            _agent.UnRegisterLogicEvent<LSAgent.OnKillTargetFunction>(AgentLogicEvent.KillTarget, OnKillTarget);
        }

        protected override void OnLevelChanged(PassiveSkill param)
        {
            _increaseSpeed = FixedMath.Mul(_agent.Velocity._base, param.Effect1);
            _duration = FixedMath.ToInt(param.Effect2 * LockstepManager.FrameRate);
        }

        void OnKillTarget(LSAgent target)
        {
            // One buff instance is shared by every kill, so its speed is refreshed from the
            // current level's value just before each AddBuff.
            _buff.SpeedUp = _increaseSpeed;
            _agent.AddBuff(BuffType.KillEnemySpeedUp, _duration, _buff);
        }
    }
}
