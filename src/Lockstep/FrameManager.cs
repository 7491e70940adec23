using System.Collections.Generic;
using UnityEngine;

namespace Lockstep
{
    public class FrameAction
    {
        public int playerId;
        public Command com;
    }

    /// <summary>Runs the frame actions of one command id (LockstepManager.Execute).</summary>
    public interface ICommandExecutor
    {
        void Setup();
        int GetExcecuteID();
        void ExecuteCommand(FrameAction action);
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

    /// <summary>
    /// Keeps the frames received from the relay, numbered from 1, and runs them in order. NextFrame
    /// is the first frame number not yet received without a gap before it, and a frame can run only
    /// once it has been received, so a missing frame holds the simulation until it arrives.
    /// </summary>
    public class FrameManager : LockstepComponent
    {
        private readonly Dictionary<int, Frame> _frames = new Dictionary<int, Frame>();
        private int _nextToRun = 1;
        private LockstepManager _lockstepManager;

        public int NextFrame { get; private set; } = 1;

        public bool CanAdvanceFrame { get { return _nextToRun < NextFrame; } }

        public void Setup() { }
        public void Initialize() { _lockstepManager = ManagerContext.GetManager(Managers.LockstepManager) as LockstepManager; }
        public void LateInitialize() { }
        public void Deactivate() { }

        public bool HasFrame(int frameCount)
        {
            return _frames.ContainsKey(frameCount);
        }

        public void AddFrame(int frameCount, Frame frame)
        {
            _frames[frameCount] = frame;
            while (_frames.ContainsKey(NextFrame))
            {
                NextFrame++;
            }
        }

        /// <summary>Runs the commands of the next frame through LockstepManager.Execute.</summary>
        public void Simulate()
        {
            Frame frame = _frames[_nextToRun++];
            if (frame.Commands != null)
            {
                for (int i = 0; i < frame.Commands.Count; i++)
                {
                    _lockstepManager.Execute(frame.Commands[i]);
                }
            }
        }
    }
}
