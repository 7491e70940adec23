/*
 * Protobuf payload for Command field 6, naming a skill by id together with a level. Both fields
 * are required varints.
 */
using ProtoBuf;
using System;

namespace Lockstep
{
    [Serializable, ProtoContract(Name = @"SelectSkillCommand")]
    public class SelectSkillCommand : IExtensible
    {
        private int _id;
        [ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = DataFormat.TwosComplement)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private int _level;
        /// <summary>
        /// A negative level would still encode, but as ten bytes.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"level", DataFormat = DataFormat.TwosComplement)]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
