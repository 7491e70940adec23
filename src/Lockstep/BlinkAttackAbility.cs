/*
 * Single-target attack that raises the blink attack view event on prepare and, on Effect, applies
 * normal damage aimed at Target. Target must be assigned before Execute; LockAttackAbility does
 * this when its dash reaches the target.
 */
using UnityEngine ;
using Lockstep;
namespace Lockstep
{
    public class BlinkAttackAbility : ActiveAbility
    {
        [SerializeField]private DamageEffect _damgeEffect;
        protected override bool OnEnterPrepare()
        {
            _agent.ViewEventMgr.DispatchEvent(ViewEvent.OnBlinkAttack, this);
            return true;
        }
        protected override void OnEnterEffect()
        {
            base.OnEnterEffect();
            _damgeEffect.Setup(_agent, _agent.Damage.Value, _agent.Body.Position, _agent.Body.Forward, DamageType.Normal, _target, 0, null);
            _damgeEffect.Apply();
        }

        LSAgent _target;
        public LSAgent Target
        {
            get { return _target; }
            set { _target = value; }
        }
    }
}
