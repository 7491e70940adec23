/*
 * Implements a guard skill: while the ability is in its Effect state, every hit on this agent has
 * its damage set to zero. Without the counterattack passive, the attacker receives a BeHitBuff for
 * duration frames and the ability advances to Post. With the passive, the cooldown drops, the
 * counterattack is configured from the passive's parameters and executed, and the ability is
 * interrupted. OnObtainSkill and OnLoseSkill, registered in OnSetup, switch those parameters on
 * and off.
 */
using System.Collections.Generic; using Lockstep;
using UnityEngine;

namespace Lockstep
{
    public class SamuraiSkillAbility : SkillAbility
    {        
        [FrameCount]
        [SerializeField] private int  duration;

        private BeHitBuff buf;

        [SerializeField] CounterAttackAbility _CounterAttack;

        //反击的伤害与减速，以及冷却时间作为参数由被动技能给出
        long _CounterAttackDamage=0;
        long _slowDown;
        int _slowDownDuration;
        long _CounterAttackRaius;

        [SerializeField] bool _canCounterAttack;
        public CounterAttackAbility CounterAttack
         {
             get{return _CounterAttack;}
         }

        protected override void OnSetup()
        {
            buf = new BeHitBuff();
            _agent.RegisterLogicEvent<LSAgent.OnHitFunction>(AgentLogicEvent.OnHit, OnHit);//do not support multi functions
            _agent.RegisterLogicEvent<HeroAgent.OnObtainSkill>(AgentLogicEvent.OnObtainSkill, OnObtainSkill);//do not support multi functions
            _agent.RegisterLogicEvent<HeroAgent.OnLoseSkill>(AgentLogicEvent.OnLoseSkill, OnLoseSkill);//用来设置反击的伤害与减速，以及反击冷却时间
        }

        protected override bool OnEnterPrepare()
        {
            base.OnEnterPrepare();
            return true;  
        }

        protected override void OnEnterEffect()
        {
            base.OnEnterEffect();
        }

        protected override void OnEnterPost()
        {
            base.OnEnterPost();
            // Dispatching Idle on entering Post returns the view from the casting animation to
            // idle.
            _agent.ViewEventMgr.DispatchEvent((int)AgentBaseEvent.Idle, this);
        }

        protected void OnHit(ref long damage, LSAgent attacker)   //Call this function when the agent receives damage 
        {
            if (_state == ActiveAbility.AbilityState.Effect)
            {
                if (_canCounterAttack)
                {
                    // Each countered hit takes 80 off the current cooldown, floored at zero, and
                    // reports the new value through onCDChanged when a listener is set.
                    CurrentCoolDown-=80;
                    if (CurrentCoolDown<0) //防止round skill引起冷却时间负增长
                    {
                        CurrentCoolDown = 0;
                    }
                    if(onCDChanged!=null)
                        onCDChanged(this.CurrentCoolDown);
                    _CounterAttack.Radius=_CounterAttackRaius;
                    // Counter damage is the agent's damage Value multiplied in fixed point by the
                    // passive's Effect1 ratio; the radius and slow values come straight from the
                    // stored passive parameters.
                    _CounterAttack.Damage=FixedMath.Mul(_agent.Damage.Value, _CounterAttackDamage);
                    _CounterAttack.SlowDown = _slowDown;
                    _CounterAttack.SlowDownDuration=_slowDownDuration;

                    _CounterAttack.Execute();

                    Interrupt();
                }
                else
                {
                    attacker.AddBuff(0, duration, new BeHitBuff());
                    NextState(ActiveAbility.AbilityState.Post);
                }
                
                // Damage is zeroed through the ref parameter in both branches, so no hit lands
                // while the skill is in Effect.
                damage=0;//counter attack
            }
        }


        void OnObtainSkill(int id)
        {
            if (id==(int)PassiveAbilitiesID.CounterAttack)
            {
                // Reads the level 1 parameters of the passive; the slow duration is set to 20 here
                // rather than read from those parameters.
                PassiveSkill param=PassiveSkillManager.Instance.GetSkillParam(id,1);
                _CounterAttackDamage=param.Effect1;
                _slowDown=param.Effect2;
                _CounterAttackRaius=param.Effect3;
                _slowDownDuration=20;
                _canCounterAttack=true;
            }
        }
        void OnLoseSkill(int id)
        {
            if (id == (int)PassiveAbilitiesID.CounterAttack)
            {
                // Clearing _canCounterAttack sends later hits during Effect down the buff-and-Post
                // branch instead.
                _CounterAttackDamage=0;
                _slowDown=0;
                _slowDownDuration=0;
                _canCounterAttack=false;
            }
        }
    }
}
