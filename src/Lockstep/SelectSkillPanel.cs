/*
 * Offers the local hero a passive skill at each level. Initialize fixes every level's offer up
 * front: even levels get one of the hero's own skills and odd levels get three random general
 * skills. The head of a queue of pending offers is shown on the child handlers. An odd level-up
 * adds an offer, an even one learns its single skill at once, and obtaining or losing a skill
 * removes that level's offer. Death hides the panel, and rebirth drops offers above the hero's
 * level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

namespace Lockstep
{
/// <summary>
/// Payload of the LearnSkillPanelClosed, ObtainPassiveSkill and LosePassiveSkill events: a skill ID
/// and the level it belongs to.
/// </summary>
public class SkillChangeInfo {
    public int ID;
    public int Level;
}

/// <summary>
/// One pending offer: its level and the skills to choose from.
/// </summary>
public class SelectSkillInfo {
    public int Level;
    public List<PassiveSkill> skills;
}
public class SelectSkillPanel : MonoBehaviour {
    List<PassiveSkill>[] _cachedHeroSkills;

    const int _maxSkillForLevel = 3;

    int _LocalPlayerId;
    SelectSkillHandler[] _handlers;

    List<SelectSkillInfo> _selectSkillsQueue;
    void Awake()
    {
        // Handlers are collected once here, and SetSkills needs at least as many as the largest
        // offer holds.
        _handlers = GetComponentsInChildren<SelectSkillHandler>();
        for (int i = 0; i < _handlers.Length; i++)
        {
            _handlers[i].HideSelf();
        }
    }

    public void Initialize(HeroAgent hero)
    {
        if (null == hero)
            return;
        int heroId = hero.AgentID;
        int maxLevel = hero.MaxLevel;
        _LocalPlayerId = hero.GlobalID;
        _cachedHeroSkills = new List<PassiveSkill>[maxLevel];
        _selectSkillsQueue = new List<SelectSkillInfo>();
        //Setting Cached Heroskill
        for (int index = 1; index <= maxLevel; index++)
        {
            // With MaxLevel 5, levels 1, 3 and 5 draw random skills, level 2 takes the hero's
            // skill 0 and level 4 takes skill 1, so the hero needs MaxLevel/2 skills.
            if (index % 2 == 0)
            {
                var pm = PassiveSkillManager.Instance;
                var skills = new List<PassiveSkill>();
                var heroSkills = pm.GetHeroSkills(heroId);
                skills.Add(heroSkills[index / 2 - 1]);
                _cachedHeroSkills[index - 1] = skills;
                continue;
            }
            RandCommonSkill(index);
        }

        SelectSkillInfo info = new SelectSkillInfo();
        info.Level = hero.Level;
        // The current level's offer is queued even when that level is even, in which case it holds
        // a single skill.
        info.skills = _cachedHeroSkills[hero.Level - 1];
        _selectSkillsQueue.Add(info);
        SetSkills();
        hero.ViewEventMgr.AddEventListener(GameEvents.LevelUp, OnLevelUp);
        hero.ViewEventMgr.AddEventListener(GameEvents.ObtainPassiveSkill, OnObtainPassiveSkill);
        hero.ViewEventMgr.AddEventListener(GameEvents.BeKilled, OnAgentBeKilled);
        hero.ViewEventMgr.AddEventListener(GameEvents.Reborn, OnAgentReborn);
        hero.ViewEventMgr.AddEventListener(GameEvents.LosePassiveSkill, OnLosePassiveSkill);
    }
    bool SetSkills() {
        if (_selectSkillsQueue.Count <= 0)
        {
            return false;
        }

        var info = _selectSkillsQueue[0];
        if (info == null)
        {
            return false;
        }
        var skills = info.skills;
        for (int i = 0; i < skills.Count; i++)
        {
            _handlers[i].SelectedSkill = skills[i];
            _handlers[i].Level = info.Level;
            _handlers[i].ShowSelf();
        }
        return true;
    }

    void RandCommonSkill(int level)
    {
        var pm = PassiveSkillManager.Instance;
        var skills = new List<PassiveSkill>();
        var commonSkills = pm.GeneralSkills;
        // Drawing from a copy and removing each pick gives three distinct skills without changing
        // the manager's list. With five general skills the picks come from 0..4, then 0..3, then
        // 0..2, so at least three general skills are needed.
        List<PassiveSkill> copySkills = new List<PassiveSkill>(commonSkills);

        for (int i = 0; i < _maxSkillForLevel; i++)
        {
            int index = UnityEngine.Random.Range(0, copySkills.Count);
            skills.Add(copySkills[index]);
            copySkills.RemoveAt(index);
        }

        _cachedHeroSkills[level - 1] = skills;
    }

    void OnAgentBeKilled(IEvent evt) {
        for (int i = 0; i < _handlers.Length; i++)
        {
            _handlers[i].HideSelf();
        }
    }

    void OnAgentReborn(IEvent evt) {
        var agent = evt.data as HeroAgent;
        // Walks backwards so RemoveAt doesn't skip the entry that slides into the removed slot.
        // With offers for levels 3 and 5 and the hero back at level 3, only the level 3 offer
        // remains.
        for(int i = _selectSkillsQueue.Count - 1; i >= 0; i--){
            if (_selectSkillsQueue[i].Level > agent.Level)
            {
                _selectSkillsQueue.RemoveAt(i);
            }
        }
        SetSkills();
    }

    void OnLevelUp(IEvent evt) {
        var agent = evt.data as HeroAgent;
        if (agent.Level % 2 == 0)
        {
            SkillChangeInfo info = new SkillChangeInfo();
            info.ID = _cachedHeroSkills[agent.Level - 1][0].SkillID;
            info.Level = agent.Level;
            EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent(GameGlobalEvents.LearnSkillPanelClosed, info);
            return;
        }
        SelectSkillInfo offer = new SelectSkillInfo();
        offer.Level = agent.Level;
        offer.skills = _cachedHeroSkills[agent.Level - 1];
        _selectSkillsQueue.Add(offer);
        // SetSkills shows the queue's head, so an earlier unanswered offer stays on screen ahead
        // of this one.
        SetSkills();
    }

    int FindSelectSkillByLevel(int level) {
        for (int i = 0; i < _selectSkillsQueue.Count; i++) {
            if (_selectSkillsQueue[i].Level == level)
            {
                return i;
            }
        }
        return -1;
    }
    void OnObtainPassiveSkill(IEvent evt) {
        SkillChangeInfo info = evt.data as SkillChangeInfo;
        int index = FindSelectSkillByLevel(info.Level);
        // Even-level skills are learned directly in OnLevelUp, so there is no offer to remove for
        // them, unless Initialize queued the hero's current level while it was even.
        if (info.Level % 2 == 0 && index < 0)
            return;
        if (index >= 0)
        {
            _selectSkillsQueue.RemoveAt(index);
        }

        if (!SetSkills())
        {
            for (int i = 0; i < _handlers.Length; i++)
            {
                _handlers[i].HideSelf();
            }
        }
    }
    void OnLosePassiveSkill(IEvent evt) {
        SkillChangeInfo info = evt.data as SkillChangeInfo;
        int index = FindSelectSkillByLevel(info.Level);
        if (index >= 0)
        {
            _selectSkillsQueue.RemoveAt(index);
        }

        if (!SetSkills())
        {
            for (int i = 0; i < _handlers.Length; i++)
            {
                _handlers[i].HideSelf();
            }
        }
    }
}
}
