/*
 * Slowing field that places its own logic body at the given position. While another agent is in
 * contact, that agent has a RosaSlowDown buff of strength _slowDown. Contact exit removes the
 * buff, and the creator is never affected. On deactivation the body is turned off and the object
 * is destroyed 0.2 seconds later through VPTimer.
 */
using UnityEngine;

namespace Lockstep
{
    public class RosaSlowDownMagicField : MagicField
    {
        [SerializeField]
        [FixedNumber]
        private long _slowDown;

        private LSBody _body;

        protected override void OnSetup(Vector3d position)
        {
            // The body comes from the UnityLSBody component on the same object, and the contact
            // handlers are attached to it.
            _body = GetComponent<UnityLSBody>().InternalBody;
            _body.Initialize(position, Vector2d.up, false);
            _body.onContactEnter += OnContactEnter;
            _body.onContactExit += OnCantactExit;
        }

        protected override void OnDeactive()
        {
            Debug.Log("OnDeactive");
            _body.Deactivate();
            VPTimer.In(0.2f, Destory);
        }

        void Destory()
        {
            Destroy(gameObject);
        }
        
        private void OnContactEnter(LSBody other)
        {
            // Bodies without an agent, and the field's own creator, are ignored.
            if (other.Agent == null || other.Agent == _creator)
                return;
            var buff = new RosaSlowDownBuff();
            buff.SlowDown = _slowDown;
            // The buff gets int.MaxValue as its duration, leaving OnCantactExit to take it away.
            other.Agent.AddBuff(BuffType.RosaSlowDown, int.MaxValue, buff);
        }
        private void OnCantactExit(LSBody other)
        {
            if (other.Agent == null || other.Agent == _creator)
                return;
            // Removes the buff by type only, so it does not check which field added it.
            other.Agent.RemoveBuff(BuffType.RosaSlowDown);
        }
    }
}
