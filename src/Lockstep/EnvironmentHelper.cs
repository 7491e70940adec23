/*
 * Runs the scene's environment savers during game setup. OnEarlyInitialize calls Apply on each
 * saver, and OnLateInitialize then calls LateApply on each, both in array order.
 * EnvironmentBodyInfo is a serializable record of a body together with its position and rotation.
 */
using UnityEngine;

namespace Lockstep
{
    [System.Serializable]
    public class EnvironmentBodyInfo
    {
        public UnityLSBody Body;
        public Vector3d Position;
        public Vector2d Rotation;

        public EnvironmentBodyInfo(UnityLSBody body, Vector3d position, Vector2d rotation)
        {
            this.Body = body;
            this.Position = position;
            this.Rotation = rotation;
        }
    }

    public class EnvironmentHelper : BehaviourHelper
    {
        [SerializeField]
        private EnvironmentSaver[] _savers;

        public EnvironmentSaver[] Savers
        {
            get { return _savers; }
        }

        public override ushort ListenInput
        {
            get { return 0; }
        }

        protected override void OnEarlyInitialize()
        {
            // _savers must be assigned in the inspector; a null array throws here.
            for (int i = 0; i < _savers.Length; ++i)
            {
                _savers[i].Apply();
            }
        }

        protected override void OnLateInitialize()
        {
            for (int i = 0; i < _savers.Length; ++i)
            {
                _savers[i].LateApply();
            }
        }
    }
}
