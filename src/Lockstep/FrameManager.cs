using System.Collections.Generic;
using UnityEngine;

namespace Lockstep
{
    public class FrameAction
    {
        public int playerId;
        public Command com;
    }

    /// <summary>
    /// 帧命令管理类；管理chain指令存储；
    /// </summary>
    public class Frame
    {
        public List<FrameAction> Commands;

        public void AddAction(FrameAction action)
        {
            if (Commands == null)
            {
                Commands = new List<FrameAction>();
            }
            Commands.Add(action);
        }

    }
}
