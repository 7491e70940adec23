/*
 * Keeps a row of passive-skill icons on this panel in step with the hero's skill events.
 * Initialize subscribes to the obtain and lose events on the hero's view event manager. Obtain
 * events with an even level are ignored; odd ones either create an icon at level 1 or update an
 * existing icon's level. Lose events update the level, or destroy the icon when the local hero no
 * longer has the ability at a positive level. AdjustPosition runs after every change, so the order
 * of _selectedSkills is the left-to-right order on screen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lockstep
{
	public class SelectedSkillPanel : MonoBehaviour
	{
		/// <summary>
		/// Created in Initialize and stays null if the hero passed in is null, and in that case no
		/// listeners are added either.
		/// </summary>
		List<SelectedSkillHandler> _selectedSkills;
		public void Initialize(HeroAgent hero)
		{
			if(null == hero)
			{
				return;
			}

			_selectedSkills = new List<SelectedSkillHandler>();
			hero.ViewEventMgr.AddEventListener((int)GameEventType.ObtainPassiveSkill, OnObtainPassiveSkill);
			hero.ViewEventMgr.AddEventListener((int)GameEventType.LosePassiveSkill, OnLosePassiveSkill);
		}
		
		/// <summary>
		/// Linear search by skill ID that returns the first match, or null when no icon carries
		/// that ID.
		/// </summary>
		SelectedSkillHandler FindSelectedSkill(int id)
		{
			for(int i = 0; i < _selectedSkills.Count; i++)
			{
				if(_selectedSkills[i].ID == id)
				{
					return _selectedSkills[i];
				}
			}
			
			return null;
		}
		
		void OnLosePassiveSkill(IEvent evt)
		{
			SkillChangeInfo info = evt.data as SkillChangeInfo;
			
			SelectedSkillHandler selectedSkill = FindSelectedSkill(info.ID);
			
			if(null == selectedSkill)
			{
				return;
			}
			
			// The level is read from the local agent found through the agent manager, not from the
			// hero given to Initialize.
			AgentManager mgr = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
			HeroAgent localAgent = mgr.GetLocalAgent() as HeroAgent;
			
			PassiveAbility ability = localAgent.FindPassiveAbility(info.ID);
			
			// An ability that is missing or at level zero or below removes the icon and closes the
			// gap; otherwise only the icon's level changes.
			if(null == ability || ability.Level <= 0)
			{
				_selectedSkills.Remove(selectedSkill);
				selectedSkill.gameObject.SetActive(false);
				Destroy(selectedSkill.gameObject);
				
				AdjustPosition();
			}
			else
			{
				selectedSkill.SetLevel(ability.Level);
			}
		}
		
		void OnObtainCommonSkill(SkillChangeInfo info)
		{
			int id = info.ID;
			
			AgentManager mgr = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
			HeroAgent localAgent = mgr.GetLocalAgent() as HeroAgent;
			
			PassiveAbility ability = localAgent.FindPassiveAbility(id);
			
			// Level 1 marks the first gain of this skill, so a new icon is instantiated and
			// registered; higher levels reuse the icon already found by ID.
			if(ability.Level == 1)
			{
				GameObject go = Instantiate(ResourcesManager.ResourcesLoad("UI/BattleScene/SelectedSkill")) as GameObject;
				go.transform.SetParent(this.transform);
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				SelectedSkillHandler handler = go.GetComponent<SelectedSkillHandler>();
				handler.Initialize(id);
				_selectedSkills.Add(handler);
			}
			else
			{
				SelectedSkillHandler handler = FindSelectedSkill(id);
				handler.SetLevel(ability.Level);
			}
			
			AdjustPosition();
		}
		
		void OnObtainPassiveSkill(IEvent evt)
		{
			SkillChangeInfo info = evt.data as SkillChangeInfo;
			
			// Even levels leave the panel unchanged; only odd levels reach OnObtainCommonSkill.
			if(info.Level % 2 == 0)
			{
				return;
			}
			
			OnObtainCommonSkill(info);
		}

		void AdjustPosition()
		{
			// With an even count the row starts at count / 2 * -55 + 27.5 and steps 55 per icon; for
			// 2 icons that gives x = -27.5 and x = 27.5, and for 0 icons nothing is placed.
			if(_selectedSkills.Count % 2 == 0)
			{
				Vector2 anchoredPosition = new Vector2((_selectedSkills.Count / 2 * -55 + 27.5f), 0);
				
				for(int i = 0; i < _selectedSkills.Count; i++)
				{
					RectTransform rectTransform = _selectedSkills[i].gameObject.transform as RectTransform;
					rectTransform.anchoredPosition = new Vector2(anchoredPosition.x + 55 * i, 0);
				}
			}
			else
			{
				// With an odd count the middle icon sits at 0 and the others are spaced 55 apart
				// on each side; for 3 icons the x values are -55, 0 and 55.
				int middle = _selectedSkills.Count / 2;
				RectTransform rectTransform = _selectedSkills[middle].gameObject.transform as RectTransform;
				rectTransform.anchoredPosition = new Vector2(0, 0);
				
				for(int i = 0; i < middle; i++)
				{
					rectTransform = _selectedSkills[i].gameObject.transform as RectTransform;
					rectTransform.anchoredPosition = new Vector2(-55 * (middle - i), 0);
				}
				
				for(int i = middle + 1; i < _selectedSkills.Count; i++)
				{
					rectTransform = _selectedSkills[i].gameObject.transform as RectTransform;
					rectTransform.anchoredPosition = new Vector2(55 * (i - middle), 0);
				}
			}
		}
	}
}
