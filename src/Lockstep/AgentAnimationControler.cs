/*
 * Drives an agent's Animator from view events. Initialize builds static tables of parameter and
 * state-path hashes on the first call only, and every instance shares them; it then subscribes the
 * handlers to the agent's ViewEventMgr. Each handler clears every state bool through ResetAllState
 * before setting its own, so at most one state bool is true after any handler runs. Update then
 * clears the bool of the state the Animator has settled in, which makes each bool behave like a
 * one-shot trigger. Initialize must run before any event arrives, because ResetAllState loops over
 * _StateParams.
 */
using UnityEngine;
using DG.Tweening;
 
//默认的动画控制器，提供物体的移动，攻击，死亡，受击，眩晕的基本动画切换
namespace Lockstep
{
    public class AgentAnimationControler : MonoBehaviour
    {
        protected LSAgent _agent;
        [SerializeField]
        protected Animator _animator;

        /// <summary>
        /// Holds one Animator parameter hash for each LSAgentAnimState value below Max, indexed by
        /// the enum's integer value; these are read by every handler and by ResetAllState.
        /// </summary>
        protected static int[] _StateParams;
        /// <summary>
        /// The full-path hashes of the Base Layer states are compared against fullPathHash in
        /// InTransition; each string must match the state name in the controller exactly.
        /// </summary>
        protected static int _AttackAnimState;
        protected static int _MoveAnimState;
        protected static int _DeadAnimState;
        protected static int _AttackedAnimState;
        protected static int _StunedAnimState;
        protected static int _CastingAnimState;
        protected static int _MoveSpeedParam;

        public virtual void Initialize(LSAgent agent)
        {
            _agent = agent;

            // Later agents skip this block and reuse the tables the first agent built.
            if (_StateParams == null)
            {
                int length = (int)LSAgentAnimState.Max;
                _StateParams = new int[length];
                for (int i = 0; i < length; ++i)
                {
                    // The enum member's name is used as the bool parameter's name, so the
                    // controller must define a bool named exactly after each member; for example,
                    // Moving hashes the parameter named Moving.
                    string stateName = ((LSAgentAnimState)i).ToString();
                    _StateParams[i] = Animator.StringToHash(stateName);
                }
                _MoveSpeedParam = Animator.StringToHash("MoveSpeed");
                Debug.Log("_MoveSpeedParam:"+_MoveSpeedParam);
                _AttackAnimState = Animator.StringToHash("Base Layer.Attacking");
                _MoveAnimState = Animator.StringToHash("Base Layer.Moving");
                _DeadAnimState = Animator.StringToHash("Base Layer.Dying");
                _AttackedAnimState = Animator.StringToHash("Base Layer.Attacked");
                _StunedAnimState = Animator.StringToHash("Base Layer.Stuned");
                _CastingAnimState = Animator.StringToHash("Base Layer.Casting");
            }

            // Listeners are registered per agent on every Initialize call, unlike the shared hash
            // tables.
            RegisterEvents();
        }
        protected virtual void RegisterEvents()
        {
            _agent.ViewEventMgr.AddEventListener((int)AgentBaseEvent.Idle, OnAgentIdle);
            _agent.ViewEventMgr.AddEventListener((int)AgentBaseEvent.Moveing, OnAgentMove);
            _agent.ViewEventMgr.AddEventListener((int)AgentBaseEvent.StopMove, OnAgentStopMove);
            _agent.ViewEventMgr.AddEventListener((int)AgentBaseEvent.Attacked, OnAgentBeHit);
            _agent.ViewEventMgr.AddEventListener((int)AgentBaseEvent.Born, OnAgentReborn);
            _agent.ViewEventMgr.AddEventListener((int)AgentBaseEvent.Killed, OnAgentBekilled);
            _agent.ViewEventMgr.AddEventListener((int)AgentBaseEvent.Stuned, OnAgentStuned);
            _agent.ViewEventMgr.AddEventListener((int)AgentBaseEvent.Attacking, OnAgentAttack);
            _agent.ViewEventMgr.AddEventListener((int)AgentBaseEvent.Casting, OnAgentCasting);
        }

        protected virtual void OnAgentIdle(IEvent evt)
        {
            ResetAllState();
            _animator.SetBool(_StateParams[(int)LSAgentAnimState.Idling], true);
        }
        protected virtual void OnAgentMove(IEvent evt)
        {
            ResetAllState();

            // The animation speed is current velocity over base velocity in fixed point, converted
            // to float; for example, a Value of twice the Base gives MoveSpeed 2.0, and half gives
            // 0.5.
            LSAgentProperty property = _agent.Velocity;
            long fixedSpeedRatio = FixedMath.Div(property.Value, property.Base);
            float speedRatio = FixedMath.ToFloat(fixedSpeedRatio);
            _animator.SetFloat(_MoveSpeedParam, speedRatio);
            _animator.SetBool(_StateParams[(int)LSAgentAnimState.Moving], true);
        }

        protected virtual void OnAgentStopMove(IEvent evt)
        {
            ResetAllState();
            _animator.SetBool(_StateParams[(int)LSAgentAnimState.Idling], true);
        }
        protected virtual void OnAgentAttack(IEvent evt)
        {
            ResetAllState();
            _animator.SetBool(_StateParams[(int)LSAgentAnimState.Attacking], true);
        }
        protected virtual void OnAgentCasting(IEvent evt)
        {
            ResetAllState();
            _animator.SetBool(_StateParams[(int)LSAgentAnimState.Casting], true);
        }
        protected virtual void OnAgentBeHit(IEvent evt)
        {
            ResetAllState();
            _animator.SetBool(_StateParams[(int)LSAgentAnimState.Attacked], true);
        }
       
        /// <summary>
        /// Reactivates the object that OnDeathAnimationOver hid, then jumps straight into the state
        /// named Idling with Play rather than waiting for a bool-driven transition.
        /// </summary>
        protected virtual void OnAgentReborn(IEvent evt)
        {
            ResetAllState();
            gameObject.SetActive(true);
            _animator.Play(LSAgentAnimState.Idling.ToString());
        }
        protected virtual void OnAgentBekilled(IEvent evt)
        {
            // The Killed event's data is taken as the killer; when it is missing or is not an
            // LSAgent, only the death animation plays.
            LSAgent killer = evt.data as LSAgent;
            if(killer!=null)
            {
                // The trail is parented to the killer at zero local position, so its flight path
                // below is expressed in the killer's local space and follows the killer if it
                // moves.
                GameObject effect=GameObject.Instantiate(Resources.Load("GameEffect/Buff_juhun_tuowei")) as GameObject;              
                effect.transform.localScale=Vector3.one;
                effect.transform.SetParent(killer.transform);
                effect.transform.localPosition=Vector3.zero;
                // The three path points run from the victim, through the midpoint between victim
                // and killer-head, to 1.6 units above the killer; each is converted into
                // killer-local space because DOLocalPath animates localPosition.
                Vector3[] path=new Vector3[3];
                Vector3 target=killer.transform.position+new Vector3(0,1.6f,0); //击杀者头顶
                path[0]=killer.transform.InverseTransformPoint(_agent.transform.position); //死者身上
                path[1]=killer.transform.InverseTransformPoint((_agent.transform.position+target)/2);  //中间
                // Forcing the middle point's local height to 2 lifts it, so the CatmullRom curve
                // arcs instead of running straight.
                path[1].y=2; //拉高抛物线

                path[2]=killer.transform.InverseTransformPoint(target);
                // The tween lasts 0.5 seconds. When it completes, the trail is destroyed and a
                // second effect is spawned on the killer, wrapped in an LSEffect with a 0.5 second
                // default duration.
                effect.transform.DOLocalPath(path,0.5f,PathType.CatmullRom,PathMode.Full3D,10,null).Play().OnComplete(()=>
                {
                    effect.SetActive(false);
                    GameObject.Destroy(effect);
                    GameObject suckeffect=GameObject.Instantiate(Resources.Load("GameEffect/Buff_juhun")) as GameObject;
                    suckeffect.transform.SetParent(killer.transform);
                    suckeffect.transform.localScale=Vector3.one;
                    suckeffect.transform.localPosition=Vector3.zero;
                    LSEffect le=suckeffect.AddComponent<LSEffect>();
                    le.defaultDuration=0.5f;
                    le.Setup("");
                    le.Initialize();
                });
            }
            // Runs whether or not a killer was found, so the Dying bool is always set on a kill
            // event.
            ResetAllState();
             _animator.SetBool(_StateParams[(int)LSAgentAnimState.Dying], true);
        }
        protected virtual void OnAgentStuned(IEvent evt)
        {
            ResetAllState();
            _animator.SetBool(_StateParams[(int)LSAgentAnimState.Stuned], true);
        }

        /// <summary>
        /// Resets playback speed to 1 in case a move set a different speed, then clears every state
        /// bool so the caller's single bool decides the next transition.
        /// </summary>
        protected virtual void ResetAllState()
        {
            _animator.speed=1;
            for (int i = 0; i < _StateParams.Length; i++)
            {
                _animator.SetBool(_StateParams[i], false);
            }
        }

        /// <summary>
        /// Clears the bool of the state the Animator is currently in, so leaving that state does
        /// not immediately re-trigger it. The Attacking state is deliberately left untouched here;
        /// the AttackStateMachine behaviour clears a bool named Attacking on state entry instead.
        /// </summary>
        protected virtual void InTransition(AnimatorStateInfo animatorState)
        {
               if(animatorState.fullPathHash==_AttackAnimState)
               {
                   
               }
              else if(animatorState.fullPathHash==_MoveAnimState)
              {
                    _animator.SetBool(_StateParams[(int)LSAgentAnimState.Moving], false);
              }
              else if(animatorState.fullPathHash==_DeadAnimState)
              {
                  _animator.SetBool(_StateParams[(int)LSAgentAnimState.Dying], false);
              }
               else if(animatorState.fullPathHash==_AttackedAnimState)
              {
                  _animator.SetBool(_StateParams[(int)LSAgentAnimState.Attacked], false);
              }
              else if(animatorState.fullPathHash==_StunedAnimState)
              {
                  _animator.SetBool(_StateParams[(int)LSAgentAnimState.Stuned], false);
              }
              else if(animatorState.fullPathHash==_CastingAnimState)
              {
                  _animator.SetBool(_StateParams[(int)LSAgentAnimState.Casting], false);
              }
        }

        /// <summary>
        /// The check is skipped while layer 0 is mid-transition, so only a settled current state
        /// has its bool cleared.
        /// </summary>
        void Update()
        {     
              var animatorState =  _animator.GetCurrentAnimatorStateInfo(0);
             if(!_animator.IsInTransition(0))
             {
                 InTransition(animatorState);
             }
        }
        //Called By AnimationEvent
        void OnDeathAnimationOver()
        {
            // Hides the agent when the death clip's animation event fires; OnAgentReborn is what
            // reactivates it.
            gameObject.SetActive(false);
        }

    }
}
