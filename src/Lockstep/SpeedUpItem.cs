/*
 * Speed pickup that flies to the agent like the other adsorbable items. On arrival it gives a
 * HeroAgent a SpeedUp buff for _effectDuration frames, sized as _speedup times the agent's base
 * velocity. It then raises onItemPicked.
 */
using UnityEngine;

namespace Lockstep
{
    public class SpeedUpItem : AdsorbableItemBase
    {
        [SerializeField]
        [FixedNumber]
        private long _speedup;
        [SerializeField]
        [FrameCount]
        private int _effectDuration;

        public delegate void OnItemPicked();
        public event OnItemPicked onItemPicked;

        public override void Initialize(Vector3d position)
        {
            base.Initialize(position);
            Type = ItemType.SpeedUpItem;
            _body.SetupItem(this);
        }

        public override void AfferAdsorbed()
        {
            SpeedUpBuff buff = new SpeedUpBuff();
            HeroAgent agent = _agent as HeroAgent;
            
            // Reads _agent directly, before the HeroAgent check below, so the amount is computed
            // even when no buff is added.
            buff.SpeedUp =  FixedMath.Mul(_agent.Velocity._base, _speedup);
            if (agent != null)
            {
                agent.AddBuff(BuffType.SpeedUp, _effectDuration, buff);
            }
            // Raised whether or not a buff was added.
            if (onItemPicked != null)
            {
                onItemPicked();
            }
        }
    }

}
