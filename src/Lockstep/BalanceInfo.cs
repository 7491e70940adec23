/*
 * Protobuf message holding one player's statistics: player id, rank, score, kills, consecutive
 * kills, deaths and an unsigned UIN. ReqBalance sends a list of these entries. Every field is
 * marked required, so the serializer writes each one even when its value is zero.
 */
using ProtoBuf;
using System;

namespace Lockstep
{
    [Serializable, ProtoContract(Name = @"BalanceInfo")]
    public class BalanceInfo : IExtensible
    {
        private int _nPlayerId;
        /// <summary>
        /// TwosComplement writes a plain varint, so a small value such as 3 takes one byte but any
        /// negative value takes ten bytes on the wire.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"nPlayerId", DataFormat = DataFormat.TwosComplement)]
        public int nPlayerId
        {
            get { return _nPlayerId; }
            set { _nPlayerId = value; }
        }
        private int _nRank;
        [ProtoMember(2, IsRequired = true, Name = @"nRank", DataFormat = DataFormat.TwosComplement)]
        public int nRank
        {
            get { return _nRank; }
            set { _nRank = value; }
        }
        private int _nScore;
        [ProtoMember(3, IsRequired = true, Name = @"nScore", DataFormat = DataFormat.TwosComplement)]
        public int nScore
        {
            get { return _nScore; }
            set { _nScore = value; }
        }
        private int _nKilled;
        [ProtoMember(4, IsRequired = true, Name = @"nKilled", DataFormat = DataFormat.TwosComplement)]
        public int nKilled
        {
            get { return _nKilled; }
            set { _nKilled = value; }
        }
        private int _nContinuousKilled;
        [ProtoMember(5, IsRequired = true, Name = @"nContinuousKilled", DataFormat = DataFormat.TwosComplement)]
        public int nContinuousKilled
        {
            get { return _nContinuousKilled; }
            set { _nContinuousKilled = value; }
        }
        private int _nDeath;
        [ProtoMember(6, IsRequired = true, Name = @"nDeath", DataFormat = DataFormat.TwosComplement)]
        public int nDeath
        {
            get { return _nDeath; }
            set { _nDeath = value; }
        }
        private uint _nUIN;
        /// <summary>
        /// This field is unsigned but uses the same varint encoding, so values above int.MaxValue
        /// still round-trip as uint.
        /// </summary>
        [ProtoMember(7, IsRequired = true, Name = @"nUIN", DataFormat = DataFormat.TwosComplement)]
        public uint nUIN
        {
            get { return _nUIN; }
            set { _nUIN = value; }
        }
        /// <summary>
        /// Holds unknown fields read from the wire so they survive a later reserialize.
        /// Extensible.GetExtensionObject creates it lazily, and only when createIfMissing is true.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
