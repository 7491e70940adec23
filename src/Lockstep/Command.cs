/*
 * Protobuf envelope for one player command. The required comId says which kind of command it is,
 * and fields 2 to 6 hold the payloads. Each payload is an optional reference that defaults to null
 * and is left off the wire when null. Nothing here ties comId to which payload is filled, so a
 * reader must switch on comId and null-check the matching field.
 */
using ProtoBuf;
using System;

namespace Lockstep
{
    [Serializable, ProtoContract(Name = @"Command")]
    public class Command : IExtensible
    {
        private CommandID _comId;
        /// <summary>
        /// The CommandID value is always written as a varint, even when it is the enum's zero
        /// value, because the field is required.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"comId", DataFormat = DataFormat.TwosComplement)]
        public CommandID comId
        {
            get { return _comId; }
            set { _comId = value; }
        }
        private JoinGameCommond _joinGameCom = null;
        /// <summary>
        /// After deserialization this stays null unless field 2 was present in the data. The same
        /// holds for each payload field below.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"joinGameCom", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public JoinGameCommond joinGameCom
        {
            get { return _joinGameCom; }
            set { _joinGameCom = value; }
        }
        private MoveCommand _moveCom = null;
        [ProtoMember(3, IsRequired = false, Name = @"moveCom", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public MoveCommand moveCom
        {
            get { return _moveCom; }
            set { _moveCom = value; }
        }
        private AttackCommand _attackCom = null;
        [ProtoMember(4, IsRequired = false, Name = @"attackCom", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public AttackCommand attackCom
        {
            get { return _attackCom; }
            set { _attackCom = value; }
        }
        private UseSkillCommand _useSkillCom = null;
        /// <summary>
        /// UseSkillCommand declares no fields, so a non-null value serializes as an empty
        /// sub-message, and its presence alone carries the meaning.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name = @"useSkillCom", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public UseSkillCommand useSkillCom
        {
            get { return _useSkillCom; }
            set { _useSkillCom = value; }
        }
        private SelectSkillCommand _SelectSkillCom = null;
        [ProtoMember(6, IsRequired = false, Name = @"SelectSkillCom", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public SelectSkillCommand SelectSkillCom
        {
            get { return _SelectSkillCom; }
            set { _SelectSkillCom = value; }
        }
        /// <summary>
        /// Keeps unread wire fields so a round trip does not drop them.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
