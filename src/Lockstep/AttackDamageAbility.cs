/*
 * Basic attack that raises the OnAttack view event when a cast is prepared and OnIdle once the
 * cast ends normally. An interrupted cast raises no OnIdle, because Interrupt bypasses OnStopCast.
 */
using UnityEngine ;
using Lockstep;

namespace Lockstep
{
    public class AttackDamageAbility : ActiveAbility
    {
        [SerializeField]
        protected DamageEffect co;
        public DamageEffect Damage
        {
            get
            {
                return co;
            }
        }

        protected override bool OnEnterPrepare()
        {
            _agent.ViewEventMgr.DispatchEvent( ViewEvent.OnAttack, this);
            return true;
        }
        protected override void OnStopCast()
        {
            base.OnStopCast();
            this._agent.ViewEventMgr.DispatchEvent(ViewEvent.OnIdle, this);
        }
    }
}
