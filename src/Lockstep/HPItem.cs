/*
 * Healing pickup that only an agent below its maximum health can take. On arrival it heals the
 * HeroAgent by HPpercent of that agent's maximum HP, attaches a heal effect to the agent, and then
 * raises onItemPicked.
 */
using UnityEngine;

namespace Lockstep
{
    public class HPItem : AdsorbableItemBase
    {
        /// <summary>
        /// Fixed-point fraction; FixedMath.Mul with the agent's maximum HP turns it into the heal
        /// amount.
        /// </summary>
        [SerializeField]
        [FixedNumber]
        public long HPpercent;//按最大血量比例回复

        public delegate void OnItemPicked();
        public event OnItemPicked onItemPicked;

        public override void Initialize(Vector3d position)
        {
            base.Initialize(position);
            Type = ItemType.HPItem;
            _body.SetupItem(this);
        }
        //为Agent添加血量
        public override void AfferAdsorbed()
        {
            HeroAgent agent = _agent as HeroAgent;
            if (agent != null)
            {
                // Both operands are fixed-point, so the heal scales with maximum HP: for a given
                // HPpercent, an agent with twice the maximum gets twice the heal.
                long heal = FixedMath.Mul(agent.HP.Value, HPpercent);
                agent.OnHealHP(heal);
                GameObject buffEffect = Instantiate(ResourcesManager.ResourcesLoad("GameEffect/Buff_jiaxue_baodian")) as GameObject;
                buffEffect.transform.SetParent(agent.transform);
                buffEffect.transform.localPosition = Vector3.zero;
                buffEffect.transform.localRotation = Quaternion.identity;
            }
            // Raised even when the agent is not a HeroAgent and no heal took place.
            if (onItemPicked != null)
            {
                onItemPicked();
            }
        }

        public override bool BeforePicked(LSAgent agent)
        {
            // A null agent, or one whose current health is not below its maximum, refuses the
            // pickup, and OnPicked then does nothing.
            bool bCan = false;
            if (agent != null)
            {
                bCan = agent.HP.Value > agent.HP.CurrentHealth;
            }
            return bCan;
        }
    }
}
