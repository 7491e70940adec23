/*
 * Shows a ground indicator for the blade skill while its button is held. Pressing sets
 * _ShowIndicator, and releasing or leaving the button clears it. On each LateVisualize event the
 * indicator is shown and moved to the local agent's BladeSkillAbility damage position, or hidden
 * when the flag is off.
 */
using UnityEngine;

using Lockstep;

public class BladeSkillInputControl : SkillInputControl
{
    protected GameObject _Indicator;
    protected bool _ShowIndicator;

    protected override void OnInitialize(LSAgent agent)
    {
        base.OnInitialize(agent);
        // One indicator per control, created once here and only toggled and moved afterwards.
        _Indicator = GameObject.Instantiate(ResourcesManager.ResourcesLoad("Map/BladeSkillIndicator")) as GameObject;
        EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int) CommonEvent.LateVisualize, OnLateVisualize);
    }

    protected override void OnInputControlDown()
    {
        base.OnInputControlDown();
        _ShowIndicator = true;
    }

    protected override void OnInputControlUp()
    {
        base.OnInputControlUp();
        _ShowIndicator = false;
    }

    protected override void OnInputControlExit()
    {
        base.OnInputControlExit();
        _ShowIndicator = false;
    }

    protected void OnLateVisualize(IEvent evt)
    {
        if (_ShowIndicator)
        {
            _Indicator.gameObject.SetActive(true);
            var agentManager = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            var agent = agentManager.GetLocalAgent();
            // Unity's bool conversion is false for a null or destroyed object, so until the local
            // agent exists the indicator is shown but keeps its last position.
            if (agent)
            {
                var skill = agent.SkillAbility as BladeSkillAbility;
                _Indicator.transform.position = skill.DamagePosition();
            }
        }
        else
        {
            _Indicator.gameObject.SetActive(false);
        }
    }
}
