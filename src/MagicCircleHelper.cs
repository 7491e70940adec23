/*
 * Shows a marker circle under the local hero and a second circle on the nearest hero within
 * _range. Awake creates both circles hidden and listens for new-agent events. OnCreateAgent
 * attaches the self circle to the local agent and builds a circular scan body. After that,
 * OnSimulate moves the body onto the agent each step, scans hero-layer bodies inside it and picks
 * the closest one. The target circle is re-parented only when that choice changes.
 */
using UnityEngine;
using Lockstep;

public class MagicCircleHelper : Lockstep.BehaviourHelper
{
    private GameObject objSelfMagicCircle;
    private GameObject objMagicCircle;
    [SerializeField]
    [Lockstep.FixedNumber(false, false, 0L, 1024L)]
    private long _range;

    Lockstep.LSAgent _agent;
    Lockstep.LSAgent _target;

    Lockstep.LSBody _body;

    public long Range
    {
        get { return _range; }
    }

    private bool bAttachWithLocal = false;
    private string strSelfMagicCirclePrefab = "UI/BattleScene/MagicCirleSelf";
    private string strMagicCirclePrefab = "UI/BattleScene/MagicCirle";

    public void Awake()
    {
        objSelfMagicCircle = Instantiate(ResourcesManager.ResourcesLoad(strSelfMagicCirclePrefab) as GameObject);
        if (objSelfMagicCircle != null)
        {
            objSelfMagicCircle.SetActive(false);
        }

        objMagicCircle = Instantiate(ResourcesManager.ResourcesLoad(strMagicCirclePrefab) as GameObject);
        if (objMagicCircle != null)
        {
            objMagicCircle.SetActive(false);
        }

        Lockstep.EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener(
            (int)GobalEvents.CREATE_NEW_AGENT, OnCreateAgent);
    }

    /// <summary>
    /// This runs on every agent creation and does nothing while there is no local agent with a game
    /// object, so the self circle appears once the local hero exists.
    /// </summary>
    void OnCreateAgent(Lockstep.IEvent evt)
    {
        if (!bAttachWithLocal)
        {
            var agentMgr = Lockstep.ManagerContext.GetManager(
                Lockstep.Managers.AgentManager) as Lockstep.AgentManager;
            var agent = agentMgr.GetLocalAgent();
            if (agent != null && agent.gameObject != null)
            {
                Utils.AddToWithoutTransform(objSelfMagicCircle, agent.gameObject);
                objSelfMagicCircle.SetActive(true);
                _agent = agent;
                // The scan body is built only once, so _range is read only at that point; later
                // changes to it have no effect.
                if (_body == null)
                {
                    _body = new LSBody();
                    _body.Shape = ColliderType.Circle;
                    _body.Radius = _range;
                }
                _body.Position = _agent.Body.Position;

                _body.BuildChangedValues();
            }
        }
    }

    /// <summary>
    /// Nothing happens until OnCreateAgent has set _agent, and _body is built before _agent is set.
    /// </summary>
    protected override void OnSimulate()
    {
        if (_agent != null)
        {
            _body.Position = _agent.Body.Position;

            _body.BuildChangedValues();

            var list = LSUtility.ScanAllTargets(_agent.Body.ID, _body, false,
                LSLayer.Hero, true);
            // Starting from long.MaxValue means the first valid target always wins. Ties keep the
            // earlier entry because the comparison is strict.
            long minDis = long.MaxValue;
            Lockstep.LSAgent centeredTarget = null;
            for (int i = 0; i < list.Count; i++)
            {
                Lockstep.LSAgent target = list[i].Agent;
                if (target == null)
                {
                    continue;
                }
                long dis = (_agent.Body._position - target.Body._position).FastMagnitude();

                if (minDis > dis)
                {
                    minDis = dis;
                    centeredTarget = target;
                }
            }

            // Checking against _target avoids re-parenting on every step. When no hero is in
            // range, the circle is hidden and _target becomes null.
            if (objMagicCircle != null && centeredTarget != _target)
            {
                if (centeredTarget != null && centeredTarget.gameObject != null)
                {
                    Utils.AddToWithoutTransform(objMagicCircle, centeredTarget.gameObject);
                    objMagicCircle.SetActive(true);
                }
                else
                {
                    objMagicCircle.SetActive(false);
                }
                _target = centeredTarget;
            }
        }
    }
}
