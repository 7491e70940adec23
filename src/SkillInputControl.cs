/*
 * Specialises the battle button for the hero's skill. It uses the skill icon set, dispatches
 * OnSelectSkill on release, and listens on the agent's view events for passive skills being gained
 * or lost. For three particular passive IDs it plays an upgrade or downgrade animation on a
 * sibling object. It swaps the icon to one named after the passive, and restores the original
 * sprite later through timers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Lockstep;

public class SkillInputControl : InputControl
{
    protected override bool bSuperSkill { get { return true; } }
    protected override void OnInputControlUp()
    {
        EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameEvent.OnSelectSkill);
    }

    protected override void OnInitialize(LSAgent agent)
    {
        base.OnInitialize(agent);
        // The listeners are added to the agent passed in, so Initialize must receive the agent
        // whose passive changes should update this button.
        agent.ViewEventMgr.AddEventListener((int)ViewEvent.OnObtainPassiveSkill, OnObtainPassiveSkill);
        agent.ViewEventMgr.AddEventListener((int)ViewEvent.OnLosePassiveSkill, OnLosePassiveSkill);
    }
    private void OnObtainPassiveSkill(IEvent evt)
    {
        var info = evt.data as SkillChangeInfo;
        if (info.ID == (int)PassiveAbilitiesID.RefreshCDWhenKill 
            || info.ID == (int)PassiveAbilitiesID.DetonateBuff
            || info.ID == (int)PassiveAbilitiesID.CounterAttack)
        {
            PlayShengji();
            GameObject go = Utils.GetChild(this.gameObject.transform.parent.gameObject, "BtnSkillShengji");
            go.SetActive(true);
            var animator = go.GetComponent<Animator>();
            animator.Play("BtnShengji");
            // The enum member's name forms part of the resource path, so renaming a
            // PassiveAbilitiesID member changes which icon prefab is loaded.
            string filePath = "UI/BattleScene/Icon_" + ((PassiveAbilitiesID)info.ID).ToString();
            Sprite targetSprite = Resources.Load<GameObject>(filePath).GetComponent<Image>().sprite;
            InputImage.sprite = targetSprite;
            VPTimer.In(1.0f/2.0f, delegate ()
            {
                go.SetActive(false);
            });
        }
    }
    private void OnLosePassiveSkill(IEvent evt)
    {
        var info = evt.data as SkillChangeInfo;
        if (info.ID == (int)PassiveAbilitiesID.RefreshCDWhenKill 
            || info.ID == (int)PassiveAbilitiesID.DetonateBuff
            || info.ID == (int)PassiveAbilitiesID.CounterAttack)
        {
            PlayJiangji();
            GameObject go = Utils.GetChild(this.gameObject.transform.parent.gameObject, "BtnSkillJiangji");
            go.SetActive(true);
            var animator = go.GetComponent<Animator>();
            animator.Play("BtnJiangji");
            // The original sprite comes back at 0.333 s, partway through the downgrade animation,
            // and the effect object is hidden at 0.833 s.
            VPTimer.In(0.333f, delegate ()
            {
                InputImage.sprite = OrginSprite;
            });
            VPTimer.In(0.833f, delegate ()
            {
                go.SetActive(false);
            });
        }
    }
}
