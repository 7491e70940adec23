/*
 * The int vector that move and attack commands carry: a joystick axis in fixed point (One = 1024).
 */
using ProtoBuf;
using System;

namespace Lockstep
{
    /// <summary>
    /// protobuf-net contract: x and y are fields 1 and 2, both required, written as plain varints,
    /// so a negative axis takes ten bytes.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Vector2D")]
    public class Vector2D : IExtensible
    {
        private int _x;
        [ProtoMember(1, IsRequired = true, Name = @"x", DataFormat = DataFormat.TwosComplement)]
        public int x
        {
            get { return _x; }
            set { _x = value; }
        }
        private int _y;
        [ProtoMember(2, IsRequired = true, Name = @"y", DataFormat = DataFormat.TwosComplement)]
        public int y
        {
            get { return _y; }
            set { _y = value; }
        }
        private IExtension extensionObject;
        /// <summary>
        /// Holds fields that arrive with tags this class does not declare; the extension object is
        /// created only when asked with createIfMissing.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
