/*
 * Brings the scene's environment objects (such as Blocker) into the battle. On LateApply, once the
 * grid and the partition exist, each object's body is placed where the object stands as an
 * immovable body, and the object is initialized and late-initialized.
 */
using UnityEngine;

namespace Lockstep
{
    public sealed class EnvironmentObjectSaver : EnvironmentSaver
    {
        [SerializeField] private EnvironmentObject[] _objects;

        protected override void OnLateApply()
        {
            for (int i = 0; i < _objects.Length; ++i)
            {
                UnityLSBody body = _objects[i].GetComponent<UnityLSBody>();
                if (body != null)
                {
                    Vector3 p = _objects[i].transform.position;
                    body.InternalBody.Initialize(new Vector3d(FixedMath.Create(p.x), FixedMath.Create(p.z), FixedMath.Create(p.y)), Vector2d.up, false);
                }
                _objects[i].Initialize();
                _objects[i].LateInitialize();
            }
        }
    }
}
