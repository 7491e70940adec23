/*
 * Protobuf message with one required Vector2D direction, written as field 1. A Command carries it
 * in its attackCom field, field 4. It has the same shape as MoveCommand.
 */
using ProtoBuf;
using System;

namespace Lockstep
{
    [Serializable, ProtoContract(Name = @"AttackCommand")]
    public class AttackCommand : IExtensible
    {
        private Vector2D _Direction;
        [ProtoMember(1,IsRequired = true, Name = @"Direction", DataFormat = DataFormat.Default)]
        public Vector2D Direction
        {
            get { return _Direction; }
            set { _Direction = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
