// Stand-in for the Lockstep Framework core, written from the game's calls: the simulation's circular bodies.
// A body is simulated once Initialize registers it with the PhysicsManager (until Deactivate); its Velocity is
// the distance it moves per logic frame. The rotation is stored with x and y swapped: Forward = (rot.y, rot.x).
// Between logic frames the body's transforms are interpolated from its last position to its current one
// (shown ahead by the frames PreSimulate predicted while no frame had arrived).
using System;
using UnityEngine;

namespace Lockstep
{
    public enum ColliderType { Circle }

    public enum LSLayer { Hero = 1, Item }

    public delegate void CollisionFunction(LSBody other);

    public class LSBody
    {
        public ColliderType Shape { get; set; }
        public long Radius { get; set; }
        /// <summary>A trigger raises contact events but does not push or get pushed.</summary>
        public bool IsTrigger { get; set; }
        public LSLayer Layer { get; set; }
        /// <summary>The slot in PhysicsManager.SimObjects while the body is simulated, otherwise -1.</summary>
        public int ID { get; internal set; } = -1;
        internal bool Immovable { get; private set; }
        public LSAgent Agent { get; private set; }
        public Item OwnerItem { get; private set; }

        public Vector2d _position;
        public Vector2d _rotation;
        public Vector2d _velocity;
        public long _heightPos;

        public Vector2d Position { get { return _position; } set { _position = value; PositionChanged = true; } }
        public Vector2d Rotation { get { return _rotation; } }
        public Vector2d Forward
        {
            get { return new Vector2d(_rotation.y, _rotation.x); }
            set { _rotation = new Vector2d(value.y, value.x); RotationChanged = true; }
        }
        public Vector2d Velocity { get { return _velocity; } set { _velocity = value; } }
        public long HeightPos { get { return _heightPos; } }
        public Vector3d Position3d { get { return _position.ToVector3d(_heightPos); } }

        public bool PositionChanged { get; set; }
        public bool RotationChanged { get; set; }
        /// <summary>Whether the body moved (turned) in the last simulated frame.</summary>
        public bool PositionChangedBuffer { get; private set; }
        public bool RotationChangedBuffer { get; private set; }
        public bool SetVisualPosition { get { return PositionChangedBuffer; } }
        public bool SetVisualRotation { get { return RotationChangedBuffer; } }

        public long XMin { get; private set; }
        public long XMax { get; private set; }
        public long YMin { get; private set; }
        public long YMax { get; private set; }

        public Transform PositionalTransform;
        public Transform RotationalTransform;
        /// <summary>The visual speed in units per second (nothing reads it).</summary>
        public float speed;
        /// <summary>While set, the view turns the body's transform itself.</summary>
        public bool LocalRotation;

        public event CollisionFunction onContactEnter;
        public event CollisionFunction onContactExit;

        private Vector2d _visualFrom;
        private Vector2d _visualTo;
        private int _predicted;

        /// <summary>Places the body and starts simulating it: a dynamic body moves and is pushed, an immovable one stays.</summary>
        public void Initialize(Vector3d position, Vector2d rotation, bool isDynamic)
        {
            _position = new Vector2d(position.x, position.y);
            _heightPos = position.z;
            _rotation = rotation;
            _velocity = Vector2d.zero;
            Immovable = !isDynamic;
            BuildChangedValues();
            ResetVisual();
            Physics.Assimilate(this);
            Visualize(1f);
        }

        public void Setup(LSAgent agent) { Agent = agent; }
        public void SetupItem(Item item) { OwnerItem = item; }

        public void Deactivate() { Physics.Dessimilate(this); }

        /// <summary>Recomputes the bounds from the position and the radius.</summary>
        public void BuildChangedValues()
        {
            XMin = _position.x - Radius;
            XMax = _position.x + Radius;
            YMin = _position.y - Radius;
            YMax = _position.y + Radius;
        }

        static PhysicsManager Physics { get { return ManagerContext.GetManager(Managers.PhysicsManager) as PhysicsManager; } }

        internal void RaiseContactEnter(LSBody other) { if (onContactEnter != null) onContactEnter(other); }
        internal void RaiseContactExit(LSBody other) { if (onContactExit != null) onContactExit(other); }

        /// <summary>Ends a simulated frame: keeps its changes in the buffers and interpolates toward the new position.</summary>
        internal void EndFrame()
        {
            PositionChangedBuffer = PositionChanged;
            RotationChangedBuffer = RotationChanged;
            PositionChanged = RotationChanged = false;
            if (_predicted > 0) _predicted--;
            _visualFrom = _visualTo;
            _visualTo = _position + _velocity * _predicted;
        }

        /// <summary>Shows one more frame ahead at the current velocity while no frame has arrived; the logic is untouched.</summary>
        internal void Predict()
        {
            _predicted++;
            _visualFrom = _visualTo;
            _visualTo = _position + _velocity * _predicted;
        }

        internal void ResetVisual()
        {
            _predicted = 0;
            _visualFrom = _visualTo = _position;
        }

        internal void Visualize(float lerpTime)
        {
            float height = _heightPos.ToFloat();
            if (PositionalTransform != null)
                PositionalTransform.position = Vector3.Lerp(_visualFrom.ToVector3(height), _visualTo.ToVector3(height), lerpTime);
            if (RotationalTransform != null && !LocalRotation && _rotation.FastMagnitude() != 0)
                RotationalTransform.rotation = Quaternion.LookRotation(Forward.ToVector3());
        }
    }

    /// <summary>The scene component that holds a body; its shape comes from the serialized values.</summary>
    public class UnityLSBody : MonoBehaviour
    {
        [SerializeField, FixedNumber] private long _radius = FixedMath.Half;
        [SerializeField] private LSLayer _layer;
        [SerializeField] private bool _isTrigger;
        [SerializeField] private Transform _rotationalTransform;

        private LSBody _internalBody;

        public LSBody InternalBody
        {
            get
            {
                if (_internalBody == null)
                {
                    _internalBody = new LSBody { Shape = ColliderType.Circle, Radius = _radius, Layer = _layer, IsTrigger = _isTrigger };
                    _internalBody.PositionalTransform = transform;
                    _internalBody.RotationalTransform = _rotationalTransform != null ? _rotationalTransform : transform;
                }
                return _internalBody;
            }
        }
    }

    /// <summary>Tests two circles for overlap.</summary>
    public class CollisionPair
    {
        private LSBody _a;
        private LSBody _b;

        public void Initialize(LSBody a, LSBody b) { _a = a; _b = b; }

        public bool CheckCollision()
        {
            long r = _a.Radius + _b.Radius;
            return (_a._position - _b._position).FastMagnitude() < r * r;
        }
    }
}
