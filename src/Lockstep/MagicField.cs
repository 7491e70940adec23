/*
 * Base for timed field effects that MagicFieldManager places in the world. Setup stores the
 * creator and the manager, then lets the subclass place itself. Initialize resets the frame
 * counter. Simulate counts logic frames and calls Deactive once _duration is reached. Deactive
 * removes the field from the manager's list before the subclass's OnDeactive hook runs.
 */
using UnityEngine;

namespace Lockstep
{
    public abstract class MagicField: MonoBehaviour
    {
        /// <summary>
        /// Lifetime in logic frames; a value of 0 or 1 ends the field on its first Simulate.
        /// </summary>
        [SerializeField]
        [FrameCount]
        protected int _duration;

        protected int _time;
        protected LSAgent _creator;
        MagicFieldManager _manager;
        public void Setup(LSAgent creator, Vector3d position)
        {
            _creator = creator;
            _manager = ManagerContext.GetManager(Managers.MagicFieldManager) as MagicFieldManager;
            OnSetup(position);
        }

        protected virtual void OnSetup(Vector3d position) { }

        /// <summary>
        /// Resets only the counter; Setup must already have run, because Deactive needs the manager
        /// stored there.
        /// </summary>
        public void Initialize()
        {
            _time = 0;
            OnInitialize();
        }

        protected virtual void OnInitialize() { }

        public void Simulate()
        {
            _time ++;
            if (_time >= _duration)
            {
                Deactive();
            }
            OnSimulate();
        }

        protected virtual void OnSimulate() { }

        /// <summary>
        /// The field leaves the manager's list first, then the subclass cleans up in OnDeactive.
        /// </summary>
        public void Deactive()
        {
            _manager.EndMagicField(this);
            OnDeactive();
        }

        protected virtual void OnDeactive() { }
    } 
}
