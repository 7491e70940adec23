/*
 * Protobuf join payload, carried in Command field 2. It holds the nickname, the chosen hero id,
 * the player id and the unsigned UIN, and all four fields are required.
 */
using ProtoBuf;
using System;

namespace Lockstep
{
    [Serializable, ProtoContract(Name = @"JoinGameCommond")]
    public class JoinGameCommond : IExtensible
    {
        private string _nickName;
        /// <summary>
        /// The nickname is encoded as a length-prefixed UTF-8 string.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"nickName", DataFormat = DataFormat.Default)]
        public string nickName
        {
            get { return _nickName; }
            set { _nickName = value; }
        }
        private int _heroId;
        [ProtoMember(2, IsRequired = true, Name = @"heroId", DataFormat = DataFormat.TwosComplement)]
        public int heroId
        {
            get { return _heroId; }
            set { _heroId = value; }
        }
        private int _playerId;
        [ProtoMember(3, IsRequired = true, Name = @"playerId", DataFormat = DataFormat.TwosComplement)]
        public int playerId
        {
            get { return _playerId; }
            set { _playerId = value; }
        }
        /// <summary>
        /// The UIN is unsigned but varint-encoded like the signed fields, so values above
        /// int.MaxValue round-trip intact.
        /// </summary>
        private uint _playerUIN;
        [ProtoMember(4, IsRequired = true, Name = @"playerUIN", DataFormat = DataFormat.TwosComplement)]
        public uint playerUIN
        {
            get { return _playerUIN; }
            set { _playerUIN = value; }
        }
        /// <summary>
        /// Holds unknown fields for round-tripping and is created only on request.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
