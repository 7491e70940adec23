/*
 * Extends the shared agent animation controller with the samurai's blink, blink-attack and
 * counterattack animations. Initialize hashes the animator parameter and state names once.
 * RegisterEvents subscribes to the agent's view events, and each handler clears all state flags
 * before raising its own bool. InTransition lowers the blink, blink-attack or casting flag once
 * the animator enters the matching state, so each flag stays raised only until that state starts.
 */
using UnityEngine;

namespace Lockstep
{
    public class SamuraiAnimationControler : AgentAnimationControler
    {
        /// <summary>
        /// The two state hashes are static, so every instance shares them, and each Initialize
        /// rewrites them with the same values.
        /// </summary>
        static int _BlinkAnimState;
        static int _BlinkAttackAnimState;
        int _BlinkParam;
        int _BlinkAttackParam;
        int _CastingBlendParam;
        int _SubCastingState;
        int _CounterAttackParam;
        public override void Initialize(LSAgent agent)
        {
            base.Initialize(agent);
            _BlinkParam = Animator.StringToHash("Blink");
            _BlinkAttackParam = Animator.StringToHash("BlinkAttack");
            _CastingBlendParam = Animator.StringToHash("CastingBlend");
            _BlinkAnimState = Animator.StringToHash("Base Layer.Blink");
            _BlinkAttackAnimState = Animator.StringToHash("Base Layer.BlinkAttack");
            // This hash is a full path into the Casting sub-state machine, because InTransition
            // compares against fullPathHash.
            _SubCastingState = Animator.StringToHash("Base Layer.Casting.Start");
            _CounterAttackParam = Animator.StringToHash("CounterAttack");
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            _agent.ViewEventMgr.AddEventListener((int)ActorEvents.BLINK, OnAgentBlink);
            _agent.ViewEventMgr.AddEventListener((int)ActorEvents.BLINKATTACK, OnAgentBlinkAttack);
            _agent.ViewEventMgr.AddEventListener((int)ActorEvents.COUNTERATTACK, OnAgentOnCounterAttack);
        }

        protected override void ResetAllState()
        {
            base.ResetAllState();
            _animator.SetBool(_BlinkParam, false);
            _animator.SetBool(_BlinkAttackParam, false);
            _animator.SetBool(_CounterAttackParam, false);
        }

        protected override void OnAgentCasting(IEvent evt)
        {
            base.OnAgentCasting(evt);
        }

        void OnAgentBlink(IEvent evt)
        {
            // Clearing every flag first leaves only this action's bool raised.
            ResetAllState();
            _animator.SetBool(_BlinkParam, true);
        }

        void OnAgentBlinkAttack(IEvent evt)
        {
            ResetAllState();
            _animator.SetBool(_BlinkAttackParam, true);
        }

        void OnAgentOnCounterAttack(IEvent evt)
        {
            ResetAllState();
            _animator.SetBool(_CounterAttackParam, true);
        }

        protected override void InTransition(AnimatorStateInfo animatorState)
        {
            base.InTransition(animatorState);
            if (animatorState.fullPathHash == _BlinkAnimState)
            {
                _animator.SetBool(_BlinkParam, false);
            }
            else if (animatorState.fullPathHash == _BlinkAttackAnimState)
            {
                _animator.SetBool(_BlinkAttackParam, false);
            }
            else if (animatorState.fullPathHash == _SubCastingState)
            {
                // Lowers the base class's fourth state parameter when the casting start state is
                // entered.
                _animator.SetBool(_StateParams[(int)LSAgentAnimState.Casting], false);
            }

        }
    }
}
