/*
 * Protobuf message wrapping a repeated field of BalanceInfo entries.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace Lockstep
{
    [Serializable, ProtoContract(Name = @"ReqBalance")]
    public class ReqBalance : IExtensible
    {
        /// <summary>
        /// The list is created once and has no setter, so protobuf-net and callers add items to
        /// this instance instead of replacing it. An empty list writes nothing to the wire.
        /// </summary>
        private readonly List<BalanceInfo> _reqInfo = new List<BalanceInfo>();
        [ProtoMember(1, Name = @"reqInfo", DataFormat = DataFormat.Default)]
        public List<BalanceInfo> reqInfo
        {
            get { return _reqInfo; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
