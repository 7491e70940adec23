/*
 * Attack button for the local player; releasing it dispatches AttackInputControlUp. On
 * initialization it listens on the agent's view events for passive skills being gained or lost,
 * and reacts only to ThreeAttacks, ThreeFruitAttack and BlinkAttack. A gain plays BtnShengji on a
 * sibling object, swaps the button image for the skill's icon and hides the sibling after a 0.5
 * VPTimer delay. A loss plays BtnJiangji, restores OrginSprite after 0.333 and hides its sibling
 * after 0.833.
 */
using Lockstep;
using UnityEngine;
using UnityEngine.UI;



    public class AttackInputControl:InputControl
    {
        protected override void OnInputControlUp()
        {
            EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameGlobalEvent.AttackInputControlUp, null);
        }
    protected override void OnInitialize(LSAgent agent)
    {
        base.OnInitialize(agent);
        agent.ViewEventMgr.AddEventListener((int)(AgentEvent.ObtainPassiveSkill), OnObtainPassiveSkill);
        agent.ViewEventMgr.AddEventListener((int)(AgentEvent.LosePassiveSkill), OnLosePassiveSkill);
    }
    private void OnObtainPassiveSkill(IEvent param)
    {
        SkillChangeInfo skillChangeInfo = param.data as SkillChangeInfo;
        PassiveAbilitiesID obtainSkillId = (PassiveAbilitiesID)skillChangeInfo.ID;
        if (obtainSkillId == PassiveAbilitiesID.ThreeAttacks || obtainSkillId == PassiveAbilitiesID.ThreeFruitAttack || obtainSkillId == PassiveAbilitiesID.BlinkAttack)
        {
            PlayShengji();
            // Searched under the button's parent, so BtnAttackShengji must share that parent.
            var btnShengji = Utils.GetChild(this.gameObject.transform.parent.gameObject, "BtnAttackShengji");
            btnShengji.SetActive(true);
            Animator ani = btnShengji.GetComponent<Animator>();
            ani.Play("BtnShengji");
            // The icon is found by name: the resource UI/BattleScene/Icon_ plus the enum name, for
            // example Icon_BlinkAttack, must carry an Image.
            InputImage.sprite = Resources.Load<GameObject>("UI/BattleScene/Icon_" + obtainSkillId.ToString()).GetComponent<Image>().sprite;
            VPTimer.In(0.5f, () =>
            {
                btnShengji.SetActive(false);
            });
        }
    }
    private void OnLosePassiveSkill(IEvent param)
    {
        SkillChangeInfo skillChangeInfo = param.data as SkillChangeInfo;
        PassiveAbilitiesID lostSkillId = (PassiveAbilitiesID)skillChangeInfo.ID;
        if (lostSkillId == PassiveAbilitiesID.ThreeAttacks || lostSkillId == PassiveAbilitiesID.ThreeFruitAttack || lostSkillId == PassiveAbilitiesID.BlinkAttack)
        {
            PlayJiangji();
            var btnJiangji = Utils.GetChild(this.gameObject.transform.parent.gameObject, "BtnAttackJiangji");
            btnJiangji.SetActive(true);
            Animator ani = btnJiangji.GetComponent<Animator>();
            ani.Play("BtnJiangji");
            // The original icon comes back at 0.333, before the sibling is hidden at 0.833.
            VPTimer.In( 0.333f, () =>
            {
                InputImage.sprite = OrginSprite;
            });
            VPTimer.In(0.833f, () =>
            {
                btnJiangji.SetActive(false);
            });
    }
    }
}
