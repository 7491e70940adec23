/*
 * Base for pickups that fly to the agent that picks them up. OnPicked runs only if BeforePicked
 * allows it: it records the agent, resets the frame counter, deactivates the body and registers
 * the item with the behaviour helper manager, which makes OnSimulate run on each logic frame.
 * Meanwhile Update damps the visible position toward the agent. After _duration frames the item
 * unregisters and calls AfferAdsorbed for its effect, then hides itself.
 */
using UnityEngine;

namespace Lockstep
{
    public class AdsorbableItemBase : Item
    {
        /// <summary>
        /// _duration is counted in logic frames by OnSimulate and also scales the SmoothDamp time,
        /// so a value of 20 gives a smoothing time of 1 second.
        /// </summary>
        [SerializeField]
        [FrameCount] //吸附持续时间
        protected int _duration;

        protected LSBody _body;
        protected long _time;
        protected LSAgent _agent;
        protected bool _Arrived;
        /// <summary>
        /// Cleared when the item arrives; nothing in this class sets it true, so the code that
        /// hands the item out must do that.
        /// </summary>
        public bool bInUse = false;
        /// <summary>
        /// Holds SmoothDamp's velocity between Update calls; it must persist for the damping to
        /// stay continuous.
        /// </summary>
        private Vector3 velocityPosition = Vector3.zero;

        /// <summary>
        /// 吸附后行为
        /// </summary>
        public virtual void AfferAdsorbed()
        {
        }

        public virtual bool BeforePicked(LSAgent agent)
        {
            return true;
        }

        public override void Initialize(Vector3d position)
        {
            _body = GetComponent<UnityLSBody>().InternalBody;
            //设置物体逻辑位置
            _body.Initialize(position, Vector2d.right,false);
        }

        public override void OnPicked(LSAgent agent)
        {

            //在拾取前执行的条件
            if (BeforePicked(agent))
            {
                _agent = agent;
                _time = 0;
                _Arrived = false;
                // The body is switched off before the flight, so from here on only the transform
                // moves, driven by Update.
                _body.Deactivate();
               
                BehaviourHelperManager mgr = ManagerContext.GetManager(Managers.BehaviourHelperManager) as BehaviourHelperManager;
                mgr.AddBehaviourHelper(this);
            }
        
        }

        //平滑插值 向目标移动
        void Update()
        {
            if (_agent != null)
            {
                transform.position = Vector3.SmoothDamp(transform.position, _agent.transform.position, ref velocityPosition, 0.05f * _duration);
            }
        }
        //逻辑帧
        protected override void OnSimulate()
        {
            _time++;
            if (_time >= _duration)
            {
                _Arrived = true;
                BehaviourHelperManager mgr = ManagerContext.GetManager(Managers.BehaviourHelperManager) as BehaviourHelperManager;
                mgr.RemoveBehaviourHelper(this);
                AfferAdsorbed();
                // An override of AfferAdsorbed can clear _Arrived to keep the item shown;
                // otherwise the item hides, frees itself, and drops the agent so that Update stops
                // moving it.
                if (_Arrived)
                {
                   transform.gameObject.SetActive(false);
                   bInUse = false;
                   _agent = null; 
                }
                
            }
        }

    }

}
