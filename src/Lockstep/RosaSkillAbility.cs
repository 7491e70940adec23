/*
 * A skill that only starts when another agent is near, and then drops a slowing magic field on
 * that agent. OnSetup caches the partition and physics managers. OnEnterPrepare scans the
 * partition cells covering a square of CastRange around the agent and keeps the first agent it
 * accepts in Target, dispatching the Casting view event; it returns false, so the skill does not
 * start, if none is found. OnEnterEffect turns the agent to face Target and creates the
 * RosaSlowDown field at Target's position.
 */
using System.Collections.Generic; using Lockstep;
using UnityEngine;
 
namespace Lockstep
{
    public class RosaSkillAbility : SkillAbility {
        [SerializeField, FixedNumber] private long CastRange;
        Partition Partition;
        PhysicsManager PhysicsManager;

        LSAgent Target;
        protected override void OnSetup()
        {
            Partition = ManagerContext.GetManager(Managers.Partition) as Partition;
            PhysicsManager = ManagerContext.GetManager(Managers.PhysicsManager) as PhysicsManager;
        }

        protected override bool OnEnterPrepare()
        {
            // The square bounds around the agent's position are converted into partition grid
            // indices; cells outside the grid are skipped through CheckValid.
            long xmin = - CastRange+ _agent.Body._position.x;
            long xmax = CastRange + _agent.Body._position.x;
            long ymin = - CastRange + _agent.Body._position.y;
            long ymax = CastRange + _agent.Body._position.y;

            int indexXmin = Partition.GetGridX(xmin);
            int indexXmax = Partition.GetGridX(xmax);
            int indexZmin = Partition.GetGridY(ymin);
            int indexZmax = Partition.GetGridY(ymax);
            // Cells are scanned column by column, x outer and y inner, and the search stops at the
            // first accepted agent, so which target wins depends on this order.
            for (int m = indexXmin; m <= indexXmax; m++)
            {
                for (int n = indexZmin; n <= indexZmax; n++)
                {
                    if (!Partition.CheckValid(m, n))continue;
                    Target = ScanTarget(Partition.GetNode(m, n));
                    if (null != Target)
                    {
                        _agent.ViewEventMgr.DispatchEvent((int)AgentBaseEvent.Casting, this);
                        return true;
                    }
                }
            }
            return false;
        }
        private LSAgent ScanTarget(PartitionNode node)
        {
            // Count is read once before the loop. The agent's own body and any simulation objects
            // that carry no agent are skipped.
            for (int j = node.ContainedDynamicObjects.Count, k = 0; k < j; k++)
            {
                int dynamicID = node.ContainedDynamicObjects[k];
                // ============exclude itself==========================
                if (dynamicID == _agent.Body.ID)continue;
                LSAgent otherAgent = PhysicsManager.SimObjects[dynamicID].Agent;
                if (null == otherAgent)continue;
                // ============check magnitude==========================
                if ((_agent.Body._position - otherAgent.Body._position).FastMagnitude()
                        <=CastRange * CastRange + 2*otherAgent.Body.Radius * otherAgent.Body.Radius)
                {
                    return otherAgent;
                }
            }
            return null;
        }

        protected override void OnEnterEffect()
        {
            base.OnEnterEffect();

            MagicFieldManager magicFieldMgr = ManagerContext.GetManager(Managers.MagicFieldManager) as MagicFieldManager;
            // Target here is the one stored by the last successful OnEnterPrepare. The agent is
            // turned along the normalized offset toward it before the field is created at its
            // position.
            Vector2d pos =  Target.Body._position;
            Vector2d orient  = Target.Body._position - _agent.Body._position;
            orient.Normalize();
            _agent.Body.Forward = orient;
            magicFieldMgr.CreateMagicField("RosaSlowDown", _agent, pos.ToVector3d());
        }
    }
}
