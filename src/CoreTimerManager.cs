/*
 * Timers counted in logic frames, so every client fires them on the same frame. In(delay, callback,
 * iterations, interval) first fires delay frames from now (0: on the coming frame), then every
 * interval frames, iterations times in all (0: for ever). Simulate runs once at the start of each
 * logic frame and fires the timers that are due, in the order they were set.
 */
using System;
using System.Collections.Generic;

public class CoreTimerManager : Lockstep.LockstepComponent
{
    private class Timer
    {
        public Action Callback;
        public int DueFrame;
        public int Left;
        public int Interval;
    }

    private readonly List<Timer> _timers = new List<Timer>();
    private int _frame;

    public void Setup() { }
    public void Initialize() { }
    public void LateInitialize() { }
    public void Deactivate() { _timers.Clear(); }

    public void In(int delayFrames, Action callback)
    {
        In(delayFrames, callback, 1, 0);
    }

    public void In(int delayFrames, Action callback, int iterations, int intervalFrames)
    {
        _timers.Add(new Timer { Callback = callback, DueFrame = _frame + delayFrames, Left = iterations, Interval = intervalFrames });
    }

    public void Simulate()
    {
        for (int i = 0; i < _timers.Count; i++)
        {
            Timer timer = _timers[i];
            if (timer.DueFrame > _frame)
            {
                continue;
            }
            timer.Callback();
            if (--timer.Left == 0)
            {
                _timers.Remove(timer);
                i--;
            }
            else
            {
                timer.DueFrame = _frame + Math.Max(timer.Interval, 1);
            }
        }
        _frame++;
    }
}
