/*
 * Runs a timed ability as a frame-stepped state machine: None, then Prepare, then Effect, then
 * Post, then back to None. Setup binds the agent and clears every counter, so it must run before
 * Execute or Simulate. Execute starts a cast when OnEnterPrepare agrees. Simulate is called once
 * per frame to count down the cooldown and the current phase's frame duration, and NextState moves
 * between phases. Subclasses hook the virtual On* methods, and outside listeners use the public
 * delegate fields.
 */
using UnityEngine;
using Lockstep;

namespace Lockstep
{
    public abstract class ActiveAbility : MonoBehaviour
    {
        /// <summary>
        /// True from entering Prepare until the state returns to None or Interrupt runs.
        /// </summary>
        bool isCasting;
        public bool IsCasting
        {
          get{ return isCasting; }
        }

        protected enum AbilityState
        {
            None,
            Prepare,
            Effect,
            Post,
        }


        /// <summary>
        /// Writes _cooldown, which is only read when Effect is entered, so a change takes effect on
        /// the next cast's Effect phase.
        /// </summary>
        public int nCoolDown
        {
            set
            {
                _cooldown = value;
            }
            get
            {
                return _cooldown;
            }
        }
        public int nPrepareDuration
        {
            get { return _prepareDuration; }
        }
        public int nEffectDuration
        {
            get { return _effectDuration; }
        }
        public int nPostDuration
        {
            get {
                return  _postDuration; }
        }
        /// <summary>
        /// Frames left before IsCoolDown clears. It is loaded from _cooldown on entering Effect and
        /// lowered by one on each Simulate.
        /// </summary>
        public int CurrentCoolDown
        {
            get; protected set;
        }
        public bool IsCoolDown
        {
            get
            {
                return CurrentCoolDown > 0;
            }
        }
        protected LSAgent _agent;
        [SerializeField]
        protected bool _canInterrupt;

        [SerializeField, FrameCount()]
        protected int _interruptDuration;
        /// <summary>
        /// Loaded from _interruptDuration when an Effect phase of at least one frame begins, and
        /// lowered on each Effect frame while _canInterrupt is set.
        /// </summary>
        protected int _interruptTime;

        [SerializeField, FrameCount()]
        protected int _cooldown;
        [SerializeField, FrameCount()]
        protected int _prepareDuration;
        [SerializeField, FrameCount()]
        protected int _effectDuration;
        [SerializeField, FrameCount()]
        protected int _postDuration;


        protected AbilityState _state;
        /// <summary>
        /// Frames left in the current phase.
        /// </summary>
        protected int _duration;
        /// <summary>
        /// Example: with _interruptDuration 5, this becomes true after the fifth Simulate spent in
        /// Effect. Interrupt itself does not consult this property.
        /// </summary>
        public bool IsCanInterrupt
        {
            get
            {
                if (!_canInterrupt)
                    return false;
                if (_state != AbilityState.Effect)
                    return false;
                if (_interruptTime > 0)
                    return false;
                return true;
            }
        }

        public LSAgent Agent
        {
            get
            {
                return _agent;
            }
        }
        /// <summary>
        /// Resets the cast to idle with no cooldown pending. OnSetup runs last so overrides can
        /// already use _agent and the configured fields.
        /// </summary>
        internal void Setup(LSAgent agent)
        {
            _agent = agent;
            _state = AbilityState.None;
            _duration = 0;
            CurrentCoolDown = 0;
            _interruptTime = 0;
            OnSetup();
        }
         protected virtual void OnSetup()
        {
        }

        internal void Initialize()
        {
            OnInitialize();
            return;
        }
        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Drops straight to None without going through NextState. OnStopCast and onStopCasting are
        /// therefore not raised, and any cooldown already started keeps running.
        /// </summary>
        public void Interrupt()
        {
            isCasting = false;
            _state = AbilityState.None;
            _duration = 0;
            OnInterrupted();
        }

        /// <summary>
        /// The cooldown ticks on every call, including while idle, and onCDChanged fires on each
        /// tick.
        /// </summary>
        internal void Simulate()
        {
            if (CurrentCoolDown > 0)
            {
                CurrentCoolDown--;
                if (onCDChanged != null)
                {
                    onCDChanged(CurrentCoolDown);
                }
            }
            if (_state == AbilityState.None)
            {
                return;
            }
            // Runs on every Effect frame before the decrement, including the frame whose decrement
            // ends the phase.
            if (_state == AbilityState.Effect)
            {
                this.OnContinuousCasting();
                if (_canInterrupt)
                {
                    _interruptTime--;
                }
            }
            // Example: with _prepareDuration 3, Execute sets _duration to 3. The third Simulate
            // lowers it to 0 and enters Effect within that same call.
            _duration--;
            if (_duration <= 0)
            {
                switch (_state)
                {
                    case AbilityState.Prepare:
                        NextState(AbilityState.Effect);
                        break;
                    case AbilityState.Effect:
                        NextState(AbilityState.Post);
                        break;
                    case AbilityState.Post:
                        NextState(AbilityState.None);
                        break;
                    default:
                        break;
                }
            }
        }



        /// <summary>
        /// A phase whose duration is zero or less chains straight into the next phase, but its
        /// enter hook still fires. Example: with all durations 0, one Execute passes through
        /// Prepare, Effect, Post and None, raising onCastingEffect, onCastingPost and onStopCasting
        /// and starting the cooldown before onCasting fires.
        /// </summary>
        protected virtual void NextState(AbilityState state)
        {
            _state = state;
            switch (state)
            {
                case AbilityState.Prepare:
                    isCasting = true;
                    _duration = _prepareDuration;
                    if (_duration <= 0)
                    {
                        NextState(AbilityState.Effect);
                    }
                    break;
                case AbilityState.Effect:
                    // _duration is set before OnEnterEffect, so overrides can read the phase
                    // length there.
                    _duration = _effectDuration;
                    OnEnterEffect();
                    if (_duration <= 0)
                    {
                        NextState(AbilityState.Post);
                    }
                    else if (this._canInterrupt)
                    {
                        // The interrupt window is armed only when Effect lasts at least one frame.
                        _interruptTime = _interruptDuration;
                    }
                    break;
                case AbilityState.Post:
                    _duration = _postDuration;
                    OnEnterPost();
                    if (_duration <= 0)
                    {
                        NextState(AbilityState.None);
                    }

                    break;
                case AbilityState.None:

                    isCasting = false;
                    _duration = 0;
                    OnStopCast();
                    break;
                default:
                    break;
            }
        }
        public delegate void OnCasting(ActiveAbility ability);
        public OnCasting onCasting;
        /// <summary>
        /// Checks neither IsCoolDown nor the current state; only OnEnterPrepare can refuse. On
        /// refusal nothing changes and false is returned.
        /// </summary>
        public bool Execute()
        {
            bool canExecute = OnEnterPrepare();
            if (canExecute)
            {
                NextState(AbilityState.Prepare);
                if (onCasting != null)
                {
                    onCasting(this);
                }
            }
            return canExecute;
        }
        public delegate void OnEnterCD(int cd);
        public OnEnterCD onEnterCD;
        protected virtual bool OnEnterPrepare()
        {
            return true;
        }
        /// <summary>
        /// The cooldown starts here rather than in Execute, so a cast interrupted during Prepare
        /// starts no cooldown. Overrides call this base first.
        /// </summary>
        protected virtual void OnEnterEffect()
        {
            CurrentCoolDown = _cooldown;
            if (onEnterCD != null)
            {
                onEnterCD(_cooldown);
            }
            if (onCastingEffect != null)
            {
                this.onCastingEffect(this);
            }

        }



        protected virtual void OnEnterPost()
        {
            if (this.onCastingPost != null)
            {
                this.onCastingPost(this);
            }
        }



        protected virtual void OnStopCast()
        {
            if (onStopCasting != null)
            {
                onStopCasting(this);
            }
        }
        public delegate void OnCDChanged(int cd);
        public OnCDChanged onCDChanged;
        public delegate void OnCastingInterrupted(ActiveAbility ability);
        public OnCastingInterrupted onCastingInterrupted;
        protected virtual void OnInterrupted()
        {
            if (onCastingInterrupted != null)
            {
                onCastingInterrupted(this);
            }
        }
        public delegate void OnCastingEffect(ActiveAbility ability);
        public OnCastingEffect onCastingEffect;
        public delegate void OnCastingPost(ActiveAbility ability);
        public OnCastingPost onCastingPost;
        protected virtual void OnContinuousCasting()
        {
        }

		
        /// <summary>
        /// Ends the Effect phase early and enters Post, which still runs OnEnterPost and the Post
        /// timer.
        /// </summary>
        public virtual void CancelContinuousCasting()
        {
            if (_state != AbilityState.Effect)
                return;
            NextState(AbilityState.Post);
        }

        public virtual void OnHitTarget(LSAgent target)
        {
        }

        public delegate void OnStopCasting(ActiveAbility ability);
        public OnStopCasting onStopCasting;
    }
}
