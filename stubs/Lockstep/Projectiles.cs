// Stand-in for the Lockstep Framework core, written from the game's calls: projectiles and effects.
// ProjectileManager.Create(key, ...) instantiates the prefab Resources/Projectiles/<key>, whose LSProjectile holds
// the projectile's speed (fixed, per frame), radius (fixed) and lifetime (frames). Each logic frame a projectile
// moves, and the nearest hero body it overlaps (other than its source's) is handed to OnHit and ends it.
// An LSEffect removes its object defaultDuration seconds after Initialize.
using System;
using FastCollections;
using UnityEngine;

namespace Lockstep
{
    public class ProjectileManager : LockstepComponent
    {
        private readonly FastList<LSProjectile> _projectiles = new FastList<LSProjectile>();

        public void Setup() { }
        public void Initialize() { }
        public void LateInitialize() { }
        public void Deactivate() { _projectiles.Clear(); }

        /// <summary>Fires from the source's position plus offset (x to its right, y ahead, z up), along rotation.</summary>
        public LSProjectile Create(int projKey, LSAgent source, Vector3d offset, Vector2d rotation)
        {
            var go = UnityEngine.Object.Instantiate(Resources.Load("Projectiles/" + projKey)) as GameObject;
            var projectile = go.GetComponent<LSProjectile>();
            projectile.Launch(source, offset, rotation);
            _projectiles.Add(projectile);
            return projectile;
        }

        public void PreSimulate()
        {
            for (int i = 0; i < _projectiles.Count; i++) _projectiles[i].Body.Predict();
        }

        public void Simulate()
        {
            for (int i = 0; i < _projectiles.Count; i++)
            {
                if (_projectiles[i].Simulate()) continue;
                UnityEngine.Object.Destroy(_projectiles[i].gameObject);
                _projectiles.RemoveAt(i--);
            }
        }

        public void Visualize()
        {
            for (int i = 0; i < _projectiles.Count; i++) _projectiles[i].Body.Visualize(LockstepManager.LerpTime);
        }
    }

    public class LSProjectile : MonoBehaviour
    {
        [SerializeField, FixedNumber] private long _speed;
        [SerializeField, FixedNumber] private long _radius;
        [SerializeField] private int _lastingFrames;

        /// <summary>Called with the hero hit and this projectile.</summary>
        public Action<LSAgent, LSProjectile> OnHit;
        public LSBody Body { get; private set; }

        private LSAgent _source;
        private int _age;

        internal void Launch(LSAgent source, Vector3d offset, Vector2d rotation)
        {
            _source = source;
            Body = new LSBody { Shape = ColliderType.Circle, Radius = _radius, PositionalTransform = transform, RotationalTransform = transform };
            Body._rotation = rotation;
            Vector2d ahead = Body.Forward;
            ahead.Normalize();
            Body._position = source.Body._position + new Vector2d(ahead.y, -ahead.x) * offset.x + ahead * offset.y;
            Body._heightPos = offset.z;
            Body.Velocity = ahead * _speed;
            Body.BuildChangedValues();
            Body.ResetVisual();
            Body.Visualize(1f);
        }

        /// <summary>One logic frame; false once the projectile has hit or run out of time.</summary>
        internal bool Simulate()
        {
            Body._position += Body._velocity;
            Body.BuildChangedValues();
            Body.EndFrame();
            var hits = LSUtility.ScanAllTargets(_source.Body.ID, Body, true, LSLayer.Hero, true);
            if (hits.Count > 0 && hits[0].Agent != null)
            {
                if (OnHit != null) OnHit(hits[0].Agent, this);
                return false;
            }
            return ++_age < _lastingFrames;
        }
    }

    public class LSEffect : MonoBehaviour
    {
        /// <summary>Seconds the effect lasts; 0 keeps it.</summary>
        public float defaultDuration;

        public void Setup(string effectName) { }

        public void Initialize()
        {
            if (defaultDuration > 0) Destroy(gameObject, defaultDuration);
        }
    }
}
