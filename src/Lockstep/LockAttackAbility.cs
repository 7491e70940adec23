/*
 * Target-locking melee attack. On prepare it scans hero bodies inside a circle, using the blink
 * radius if blinking is enabled and the attack range otherwise, and picks the nearest. If blinking
 * is enabled and that target is out of reach, the cast switches to blink timings with an unending
 * Effect. Each Effect frame Blink dashes toward the target until it touches, then starts
 * BlinkAttackAbility and interrupts itself. Otherwise normal timings are restored with a
 * zero-length Effect, the agent turns to the target, and Effect applies co to it.
 */
using UnityEngine ;
using Lockstep;
namespace Lockstep
{
    public class LockAttackAbility : AttackDamageAbility
    {
        LSBody _body;
        LSAgent _target;
        [SerializeField]
        private bool _canBlink;
        bool _useBlink;
        public bool UseBlink
        {
            get { return _useBlink; }
        }
        [SerializeField, FixedNumberAttribute()]
        private long _blinkRadius;
        [SerializeField, FixedNumberAttribute()]
        private long _blinkSpeed;
        [SerializeField]
        private BlinkAttackAbility _blinkAttack;
        public BlinkAttackAbility BlinkAttack
        {
            get { return _blinkAttack; }
        }

        
        [SerializeField, FrameCount()]
        int _blinkPrepareDuration;
        [SerializeField,FrameCount()]
        int _blinkPostDuration;
        [SerializeField,FrameCount()]
        int _blinkCoolDown;
        /// <summary>
        /// The configured timings, saved in OnSetup, because every blink cast overwrites the live
        /// fields.
        /// </summary>
        int _normalPrepareDuration;
        int _normalPostDuration;
        int _normalCooldown;
        protected override void OnSetup()
        {
            _normalPrepareDuration = _prepareDuration;
            _normalPostDuration = _postDuration;
            _normalCooldown = _cooldown;

            _agent.RegisterLogicEvent<HeroAgent.OnObtainSkill>(AgentLogicEvent.OnObtainSkill, OnObtainSkill);
            _agent.RegisterLogicEvent<HeroAgent.OnLoseSkill>(AgentLogicEvent.OnLoseSkill, OnLoseSkill);
        }
        protected override bool OnEnterPrepare()
        {
            _target = null;
            _useBlink = false;
            // The scan body is created once and reused on every cast.
            if (_body == null)
            {
                _body = new LSBody();
                _body.Shape = ColliderType.Circle;
            }
            if (_canBlink)
            {
                _body.Radius = _blinkRadius;
            }
            else
            {
                _body.Radius = co.Range; 
            }
            _body.Position = _agent.Body.Position;
            _body.BuildChangedValues();
            var bodys = LSUtility.ScanAllTargets(_agent.Body.ID, _body, false, LSLayer.Hero, true);
            // Starting at long.MaxValue lets the first target found win. On ties the earlier one
            // in the scan stays.
            long sqrDis = long.MaxValue;
            for (int i = 0; i < bodys.Count; i++)
            {
                var target = (bodys[i].Agent);
                if (target == null)
                    continue;
                long targetSqrDis = (_agent.Body._position - target.Body._position).FastMagnitude();
                if (sqrDis > targetSqrDis)
                {
                    sqrDis = targetSqrDis;
                    _target = target;
                }
            }
            if (_canBlink && null != _target)
            {
                long attackReach = co.Range +  _target.Body.Radius ;
                // Reach is compared in squared terms with the squared distance found above.
                if (sqrDis > attackReach*attackReach)
                {
                    _agent.ViewEventMgr.DispatchEvent(ViewEvent.OnDash, this);
                    // The squared touching distance, based on the sum of both radii, used by Blink
                    // to decide arrival.
                    CacheSqrDistance = _target.Body.Radius + _agent.Body.Radius;
                    CacheSqrDistance *= CacheSqrDistance;
                    _useBlink = true;
                    // int.MaxValue keeps Effect running until Blink calls Interrupt.
                    _effectDuration = int.MaxValue;
                    _prepareDuration = _blinkPrepareDuration;
                    _postDuration = _blinkPostDuration;
                    _cooldown = _blinkCoolDown;
                    return true;
                }

            }
            _prepareDuration = _normalPrepareDuration;
            // With a zero Effect duration, NextState passes through Effect into Post on the same
            // step, so the hit lands on the frame Prepare ends.
            _effectDuration = 0;
            _postDuration = _normalPostDuration;
            _cooldown = _normalCooldown;
            if (_target != null)
            {
                var dir = _target.Body._position - _agent.Body._position;
                dir.Normalize();
                _agent.Body.Forward = dir;
            }
            // The base dispatches OnAttack. The blink branch returned early with OnDash instead.
            return base.OnEnterPrepare();
        }
        Vector2d lastDirection;
        long CacheSqrDistance ;
        protected override void OnEnterEffect()
        {
            base.OnEnterEffect();
            if (_useBlink )
            {
                _agent.IsDamageImmunity = true;
                // The first dash step happens on entering Effect; the following steps come from
                // OnContinuousCasting.
                Blink();
                _agent.Body.speed = FixedMath.ToFloat(_blinkSpeed * LockstepManager.FrameRate);
            }
            else if(_target != null )
            {
                co.Setup(_agent, _agent.Damage.Value, _agent.Body.Position, _agent.Body.Forward, DamageType.Normal, _target, 0, null);
                co.Apply();
            }
        }

        /// <summary>
        /// Moves _blinkSpeed along the direction to the target. dirLast is measured before the
        /// move.
        /// </summary>
        void Blink()
        {
            Vector2d dirLast = _agent.Body._position - _target.Body._position;
            Vector2d dir = _target.Body._position - _agent.Body._position;
            dir.Normalize();
            _agent.Body.Forward = dir;
            lastDirection = dir;
            _agent.Body.Position = _agent.Body._position +  _agent.Body.Forward * _blinkSpeed;
            // It arrives when the step overshoots the target (negative dot product) or it was
            // already within touching distance. The agent then snaps to the touching point and
            // hands the hit to _blinkAttack. Interrupt ends this cast without OnStopCast, so no
            // idle event is raised from here; the cooldown started on entering Effect keeps
            // running.
            if ((_target.Body._position - _agent.Body._position).Dot(lastDirection.x, lastDirection.y) < 0 || dirLast.FastMagnitude() <= CacheSqrDistance)
            {
                _agent.Body.Position = _target.Body._position - dir * (_agent.Body.Radius + _target.Body.Radius);
                _agent.Body.IsTrigger = false;
                _agent.IsDamageImmunity = false;
                _blinkAttack.Target = _target;
                _blinkAttack.Execute();
                Interrupt();
            }
        }
        protected override void OnContinuousCasting()
        {
            base.OnContinuousCasting();
            Blink();
        }
        protected override void OnInterrupted()
        {
            base.OnInterrupted();
            _agent.IsDamageImmunity = false;
        }

        void OnObtainSkill(int id)
        {
            if (id == (int)PassiveAbilitiesID.BlinkAttack)
            {
                _canBlink = true;
            }
        }
        void OnLoseSkill(int id)
        {
            if (id == (int)PassiveAbilitiesID.BlinkAttack)
            {
                _canBlink = false;
            }
        }
    }
}
