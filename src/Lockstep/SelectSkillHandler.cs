/*
 * Acts as one button of the skill choice panel. Assigning SelectedSkill loads that skill's icon
 * prefab by its enum name and shows its sprite and name. OnSelectSkill announces the choice, with
 * this handler's Level, through the LearnSkillPanelClosed global event. Show and hide act on the
 * parent object, so all handlers sharing that parent appear and disappear together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lockstep
{
public class SelectSkillHandler : MonoBehaviour {


    public Text txt_SkillName;
    public int Level { get; set; }

    private PassiveSkill _selectedSkill;
    /// <summary>
    /// Write-only, and it must be assigned before OnSelectSkill reads the skill.
    /// </summary>
    public PassiveSkill SelectedSkill
    {
        set
        {
            _selectedSkill =  value;

            PassiveAbilitiesID abilityId = ((PassiveAbilitiesID)_selectedSkill.SkillID);

            Sprite sp = Resources.Load<GameObject>("UI/BattleScene/Icon_" + abilityId.ToString()).GetComponent<Image>().sprite;
            GetComponent<Image>().sprite = sp;
            if (txt_SkillName != null)
            {
                txt_SkillName.text = PassiveAbilitiesHelper.GetName(abilityId);
            }
        }
    }

    public void OnSelectSkill()
    {
        SkillChangeInfo info = new SkillChangeInfo();
        info.ID = _selectedSkill.SkillID;
        info.Level = Level;
        EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent(GameGlobalEvents.LearnSkillPanelClosed, info);

    }
    public void HideSelf(){
        transform.parent.gameObject.SetActive(false);
    }
    public void ShowSelf() {
        transform.parent.gameObject.SetActive(true);
        // Each show spawns a new half-second effect under the parent at its local origin.
        var go = Instantiate(ResourcesManager.ResourcesLoad("UI/BattleScene/UI_beigongjineng")) as GameObject;
        LSEffect effect = go.AddComponent<LSEffect>();
        effect.defaultDuration = 0.5f;
        effect.Setup(String.Empty);
        effect.Initialize();
        go.transform.SetParent(this.gameObject.transform.parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
    }
}
}
