/*
 * Experience pickup that flies to the agent that picks it up and then adds Exp to that agent as a
 * HeroAgent. Initialize resets its state and places its body with a random facing. OnPicked
 * deactivates the body and registers the item with the behaviour helper manager, and OnVisualize
 * damps the visible position toward the agent. After _duration logic frames, OnSimulate
 * unregisters the item, adds the experience, and hands the item to the item manager for recycling.
 */
using UnityEngine;

namespace Lockstep
{
    public class ExpItem : Item
    {
        [SerializeField]
        [FrameCount] //吸附持续时间
        private int _duration;
        [SerializeField]
        private int Exp;     //经验值

        private LSBody _body;
        private long _time;
        private LSAgent _agent;
        private bool _Arrived;
        private Vector3 velocityPosition = Vector3.zero;
        /// <summary>
        /// Resets _agent, _time and _Arrived so that a recycled instance starts clean when it is
        /// reused.
        /// </summary>
        public void Initialize(Vector3d position, int exp)
        {
            Exp = exp;

            _agent = null;
            _time = 0;
            _Arrived = false;
            _body = GetComponent<UnityLSBody>().InternalBody;
            //设置物体逻辑位置
            Vector2d randomDir = Vector2d.CreateRotation(Random.Range(0f, 180f)*Mathf.Deg2Rad);
            _body.Initialize(position, randomDir,false);
            _body.SetupItem(this);

        }

        public override void OnPicked(LSAgent agent)
        {
            _agent = agent;
            _time = 0;
            _Arrived = false;
            _body.Deactivate();

            BehaviourHelperManager mgr = ManagerContext.GetManager(Managers.BehaviourHelperManager) as BehaviourHelperManager;
            mgr.AddBehaviourHelper(this);

        }
        //平滑插值 向目标移动
        protected override void OnVisualize()
        {
            if (_agent != null)
            {
                // The smoothing time is fixed at 0.05 seconds here, while the adsorbable base
                // scales its smoothing time with _duration.
                transform.position = Vector3.SmoothDamp(transform.position, _agent.transform.position, ref velocityPosition, 0.05f);
            }
        }
        //逻辑帧
        protected override void OnSimulate()
        {
            // One tick per logic frame; a _duration of 0 or 1 finishes on the first frame after
            // pickup.
            _time++;
            if (_time >= _duration)
            {
                _Arrived = true;
                BehaviourHelperManager mgr = ManagerContext.GetManager(Managers.BehaviourHelperManager) as BehaviourHelperManager;
                mgr.RemoveBehaviourHelper(this);
                (_agent as HeroAgent).AddExp(Exp);
                if (_Arrived)
                {
                    ItemManager itemMgr = ManagerContext.GetManager(Managers.ItemManager) as ItemManager;
                    itemMgr.RecycleItem(this);
                }
            }
        }
    }

}
