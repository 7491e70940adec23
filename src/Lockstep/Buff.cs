/*
 * A timed effect on an agent, one per id (LSAgent.AddBuff). Initialize starts it for a number of logic
 * frames (int.MaxValue: until removed); Simulate counts them down and Deactivate ends it once, on expiry or
 * removal. A buff that sets IsRefresh restarts its time when the same id is added again, and its
 * Exclusions are the ids it removes from the agent. BuffType and BuffID give the ids.
 */
namespace Lockstep
{
    public abstract class Buff
    {
        private int _duration;
        private int _remaining;

        public int ID { get; private set; }
        public LSAgent Target { get; private set; }
        public bool Active { get; private set; }
        public bool IsRefresh { get; protected set; }
        public int[] Exclusions { get; protected set; }

        public void Initialize(int id, int duration, LSAgent target)
        {
            ID = id;
            _duration = _remaining = duration;
            Target = target;
            Active = true;
            OnInitialize();
        }

        public void Refresh()
        {
            _remaining = _duration;
        }

        public void Simulate()
        {
            if (Active && --_remaining <= 0)
            {
                Deactivate();
            }
        }

        public void Deactivate()
        {
            if (!Active)
            {
                return;
            }
            Active = false;
            OnDeactivate(Target);
        }

        protected virtual void OnInitialize() { }

        protected virtual void OnDeactivate(LSAgent target) { }
    }

    public static class BuffType
    {
        public const int Stunned = 1;
        /// <summary>Inside Rosa's slow field (Rosa's detonation looks for it).</summary>
        public const int RosaSlowDown = 3;
        public const int SpeedUp = 4;
        public const int KillEnemySpeedUp = 5;
    }

    public static class BuffID
    {
        /// <summary>The slow of the Samurai's counterattack, apart from Rosa's field.</summary>
        public const int RosaSkill2Slowdown = 6;
    }
}
