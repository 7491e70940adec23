/*
 * Makes the tree the local player stands behind see-through. Awake loads the serialized sparse
 * list pp into dicPP, which maps a grid cell key to a 1-based position in trees. Each frame Update
 * converts the local agent's x and z to cell coordinates and looks up that cell. The tree found is
 * made transparent and the previous one restored, while a cell with no entry restores the current
 * one. At most one tree is see-through at a time, tracked in tempTransportTree.
 */
using Lockstep;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransportTreeManager : TestTransportTrees
{
    [SerializeField]
    private List<TransportTree> trees;

    [SerializeField]
    public List<TransportTreeManager.SparsematrixNode> pp;

    private Dictionary<int, int> dicPP;

    private TransportTree tempTransportTree;

    private AgentManager _AgentManager;

    private LSAgent _LocalAgent;

    public bool bTest;

    private AgentManager agentManager
    {
        get
        {
            if (_AgentManager == null)
            {
                _AgentManager = Lockstep.ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            }
            return _AgentManager;
        }
    }


    private LSAgent localAgent
    {
        get
        {
            if (_LocalAgent == null && agentManager != null)
            {
                _LocalAgent = agentManager.GetLocalAgent();
            }
            return _LocalAgent;
        }
    }

    public TransportTreeManager()
    {
    }

    public override void Awake()
    {
        // With the defaults lenth 40 and stepLen 1, steps is 40, giving a 40 by 40 grid.
        this.steps = (int)(this.lenth / this.stepLen);
        this.dicPP = new Dictionary<int, int>();
        int count = this.pp.Count;
        for (int i = 0; i < count; i++)
        {
            // Dictionary.Add throws on a repeated key, so each cell index may appear in pp only
            // once.
            this.dicPP.Add(this.pp[i].index, this.pp[i].value);
        }
    }

    public override void Update()
    {
        if (localAgent != null)
        {
            this.UpdateTrees(_LocalAgent.Body.PositionalTransform.position);
        }
    }

    private void UpdateTrees(Vector3 pos)
    {
        float x = pos.x;
        float z = pos.z;
        int cellX = this.ToCell(x);
        int cellZ = this.ToCell(z);
        // Positions outside the grid leave the current tree state unchanged.
        if (cellX < this.steps && cellZ < this.steps && cellX >= 0 && cellZ >= 0)
        {
            // Keys run along z within each x column: cell (3, 5) with 40 steps has key 3*40+5 =
            // 125. A missing key reads as 0, meaning no tree.
            int treeNumber = (!this.dicPP.ContainsKey(cellX * this.steps + cellZ)) ? 0 : this.dicPP[cellX * this.steps + cellZ];
            if (treeNumber != 0)
            {
                // Value v refers to trees[v - 1]; switching only when the tree changes avoids
                // resetting materials every frame.
                if (this.trees[treeNumber - 1] != this.tempTransportTree)
                {
                    if (this.tempTransportTree != null)
                    {
                        this.tempTransportTree.SetTransport(false);
                    }
                    this.tempTransportTree = this.trees[treeNumber - 1];
                    this.tempTransportTree.SetTransport(true);
                }
            }
            else if (this.tempTransportTree != null)
            {
                this.tempTransportTree.SetTransport(false);
                this.tempTransportTree = null;
            }
        }
    }

    private int ToCell(float f)
    {
        // Shifting by half the width centres the grid on the origin: with lenth 40 and stepLen 1,
        // x = -3.5 gives (-3.5 + 20) / 1 = 16.5, truncated to 16.
        return (int)((f + this.lenth / 2f) / this.stepLen);
    }

    [Serializable]
    public class SparsematrixNode
    {
        [SerializeField]
        public int index;

        [SerializeField]
        public int value;
    }
}
