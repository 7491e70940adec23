/*
 * Holds one enter-round response and converts it between objects, TDR byte buffers and readable
 * text, with a result code and string, play mode, round id, seat, relay token, relay addresses,
 * config attributes, relay info and enter-round entries. pack and unpack use a variable-length
 * form: each count field comes just before its array, and only that many elements are written or
 * read. load reads a different, fixed-size form in which every array is read at full capacity
 * whatever its count says, and it calls disableEndian on the read buffer first. construct resets
 * the scalars and fills the nested arrays to capacity, and visualize prints the fields in wire
 * order. Each byte[] overload wraps a TdrWriteBuf or TdrReadBuf overload and passes on its error
 * code.
 */
#pragma warning disable 1591
namespace FrontierSvr
{
using System;
using tsf4g_tdr_csharp;
public class CRspEnterRoundXGame : tsf4g_tdr_csharp.tsf4g_csharp_interface, tsf4g_tdr_csharp.IPackable, tsf4g_tdr_csharp.IUnpackable 
{
	/// <summary>
	/// BASEVERSION and CURRVERSION are both 1, so every cutVer passed in ends up as 1 once pack,
	/// unpack and load normalize it.
	/// </summary>
	public static readonly uint BASEVERSION = 1;

	public static readonly uint CURRVERSION = 1;

	/// <summary>
	/// Fields are declared in the order they are packed and read. The wire format depends on this
	/// order, so reordering the fields or their read and write calls breaks compatibility.
	/// </summary>
	public  int iResultID;
	/// <summary>
	/// Count of leading bytes of szResultStr that go on the wire. pack, unpack and visualize reject
	/// values below 0 or above 256.
	/// </summary>
	public  short nResultStrLen;
	public  sbyte[] szResultStr;
			
	/// <summary>
	/// Plain scalars from iPlayMode through nRelayToken are written and read with no range checks.
	/// </summary>
	public  int iPlayMode;
	public  ulong ullRoundID;
	public  short nSeatID;
	public  short nRelayToken;
	/// <summary>
	/// Number of live entries in astRelayConnAddr, from 0 to 32. It is an sbyte, so a negative
	/// value is checked for explicitly.
	/// </summary>
	public  sbyte chRelayConnAddrNum;
	public  TGameRelayConnAddr[] astRelayConnAddr;
			
	/// <summary>
	/// Number of live entries in CfgAttr. It is unsigned, so only the upper limit of 20 is checked.
	/// </summary>
	public  byte bCfgAttrNum;
	public  int[] CfgAttr;
			
	/// <summary>
	/// Count of live bytes in szRelayInfo, from 0 to 128.
	/// </summary>
	public  short nRelayInfoLen;
	public  sbyte[] szRelayInfo;
			
	/// <summary>
	/// Number of live entries in astEnterRoundInfo, from 0 to 20.
	/// </summary>
	public  short nEnterRoundNum;
	public  TEnterRoundInfo[] astEnterRoundInfo;
		
	public CRspEnterRoundXGame()
	{
	}
	
	/// <summary>
	/// Resets scalars to zero, except nSeatID, which becomes -1. Reuses the nested arrays when they
	/// already hold at least the capacity and otherwise allocates them. An array shorter than
	/// capacity, such as one left by unpack, is replaced. szResultStr, CfgAttr and szRelayInfo are
	/// not touched here.
	/// </summary>
	public TdrError.ErrorType construct()
	{
		TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
		this.iResultID = (int)0;
		this.nResultStrLen = (short)0;
		this.iPlayMode = (int)0;
		this.ullRoundID = (ulong)0L;
		this.nSeatID = (short)- 1;
		this.nRelayToken = (short)0;
		this.chRelayConnAddrNum = (sbyte)0;
		// Both nested arrays are brought to full capacity (32 and 20) so that every slot has an
		// object to construct, whatever the current counts are.
		if (astRelayConnAddr == null || astRelayConnAddr.Length < 32)
		{
			astRelayConnAddr = new TGameRelayConnAddr[32];
			for (int i = 0; i < 32; ++i)
			{
				astRelayConnAddr[i] = new TGameRelayConnAddr();
			}
		}
		// Every one of the 32 slots is constructed, not just the live ones. The first nested
		// failure stops the loop and is returned, and later slots keep their old state.
		for (int i = 0; i < 32; ++i)
		{
			ret = this.astRelayConnAddr[i].construct();
			if (ret != TdrError.ErrorType.TDR_NO_ERROR) 
			{
				return ret;
			}
		}
		this.bCfgAttrNum = (byte)0;
		this.nRelayInfoLen = (short)0;
		this.nEnterRoundNum = (short)0;
		if (astEnterRoundInfo == null || astEnterRoundInfo.Length < 20)
		{
			astEnterRoundInfo = new TEnterRoundInfo[20];
			for (int i = 0; i < 20; ++i)
			{
				astEnterRoundInfo[i] = new TEnterRoundInfo();
			}
		}
		for (int i = 0; i < 20; ++i)
		{
			ret = this.astEnterRoundInfo[i].construct();
			if (ret != TdrError.ErrorType.TDR_NO_ERROR) 
			{
				return ret;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Checks the buffer, packs into a TdrWriteBuf limited to size bytes, and reports usedSize only
	/// on success. On failure usedSize is left as the caller passed it.
	/// </summary>
	public TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
	{
		if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
		{
			return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
		}
		TdrWriteBuf destBuf = new TdrWriteBuf(ref buffer, size);
		TdrError.ErrorType ret = this.pack(ref destBuf, cutVer);
		if (ret == TdrError.ErrorType.TDR_NO_ERROR)
		{
			// The write buffer's begin pointer is copied back to the caller through the ref
			// parameter.
			buffer = destBuf.getBeginPtr();
			usedSize = destBuf.getUsedSize();
		}
		return ret;
	}
	
	/// <summary>
	/// Writes each count field before checking its range, so an out-of-range count returns an error
	/// after that count is already in destBuf. The partial output is not rolled back.
	/// </summary>
	public TdrError.ErrorType pack(ref TdrWriteBuf destBuf, uint cutVer)
	{
		TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
		// A cutVer of 0, or one above CURRVERSION, means "current version". For example, 0 becomes
		// 1, and 5 becomes 1.
		if (cutVer == 0 || CURRVERSION < cutVer)
		{
			cutVer = CURRVERSION;
		}
		if (BASEVERSION > cutVer)
		{
			return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
		}
		ret = destBuf.writeInt32(this.iResultID);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = destBuf.writeInt16(this.nResultStrLen);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (0 > this.nResultStrLen)
		{
			return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
		}
		if (256 < this.nResultStrLen)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		// The conflict check applies only when the array is present. A present array with fewer
		// elements than the count is refused before any copy.
		if (this.szResultStr != null && this.szResultStr.Length < this.nResultStrLen)
		{
			return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
		}
		// Example: with nResultStrLen 3 the output is iResultID as 4 bytes, the value 3 as 2
		// bytes, then szResultStr[0..2] as 3 raw bytes. The copy to a byte array reinterprets the
		// sbyte values bit for bit, so no value changes.
		if (this.nResultStrLen > 0)
		{
			int nResultStrNum = this.nResultStrLen;
			byte[] nResultStrByteArray = new byte[nResultStrNum];
			Buffer.BlockCopy(this.szResultStr, 0, nResultStrByteArray, 0, nResultStrNum);
			ret = destBuf.writeBytes(ref nResultStrByteArray, nResultStrNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		ret = destBuf.writeInt32(this.iPlayMode);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = destBuf.writeUInt64(this.ullRoundID);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = destBuf.writeInt16(this.nSeatID);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = destBuf.writeInt16(this.nRelayToken);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = destBuf.writeInt8(this.chRelayConnAddrNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (0 > this.chRelayConnAddrNum)
		{
			return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
		}
		if (32 < this.chRelayConnAddrNum)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		if (this.astRelayConnAddr != null && this.astRelayConnAddr.Length < this.chRelayConnAddrNum)
		{
			return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
		}
		// Only the first chRelayConnAddrNum addresses are packed, each through its own pack with
		// the same cutVer. Slots beyond the count are ignored.
		for (int i = 0; i < this.chRelayConnAddrNum; ++i)
		{
			ret = this.astRelayConnAddr[i].pack(ref destBuf, cutVer);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		// CfgAttr has no string-style length. Each of the first bCfgAttrNum ints is written as its
		// own 4-byte value.
		ret = destBuf.writeUInt8(this.bCfgAttrNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (20 < this.bCfgAttrNum)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		if (this.CfgAttr != null && this.CfgAttr.Length < this.bCfgAttrNum)
		{
			return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
		}
		for (int i = 0; i < this.bCfgAttrNum; ++i)
		{
			ret = destBuf.writeInt32(this.CfgAttr[i]);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		ret = destBuf.writeInt16(this.nRelayInfoLen);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (0 > this.nRelayInfoLen)
		{
			return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
		}
		if (128 < this.nRelayInfoLen)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		if (this.szRelayInfo != null && this.szRelayInfo.Length < this.nRelayInfoLen)
		{
			return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
		}
		// Same scheme as szResultStr: a 2-byte count followed by that many raw bytes, at most 128.
		if (this.nRelayInfoLen > 0)
		{
			int szRelayInfoNum = this.nRelayInfoLen;
			byte[] szRelayInfoByteArray = new byte[szRelayInfoNum];
			Buffer.BlockCopy(this.szRelayInfo, 0, szRelayInfoByteArray, 0, szRelayInfoNum);
			ret = destBuf.writeBytes(ref szRelayInfoByteArray, szRelayInfoNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		ret = destBuf.writeInt16(this.nEnterRoundNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (0 > this.nEnterRoundNum)
		{
			return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
		}
		if (20 < this.nEnterRoundNum)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		if (this.astEnterRoundInfo != null && this.astEnterRoundInfo.Length < this.nEnterRoundNum)
		{
			return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
		}
		// Example: nEnterRoundNum 2 writes the value 2 as 2 bytes, then entry 0 and then entry 1,
		// each in that entry's own packed form.
		for (int i = 0; i < this.nEnterRoundNum; ++i)
		{
			ret = this.astEnterRoundInfo[i].pack(ref destBuf, cutVer);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Unlike the pack wrapper, this wrapper sets usedSize even when unpacking fails, so on error
	/// it shows how many bytes were consumed before the failure.
	/// </summary>
	public TdrError.ErrorType unpack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
	{
		if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
		{
			return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
		}
		TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
		TdrError.ErrorType ret = this.unpack(ref srcBuf, cutVer);
		usedSize = srcBuf.getUsedSize();
		return ret;
	}
	
	/// <summary>
	/// Mirrors pack field for field. Each array is reallocated to exactly its count, so after a
	/// call astRelayConnAddr, for example, has chRelayConnAddrNum elements rather than 32.
	/// </summary>
	public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf, uint cutVer)
	{
		TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
		if (cutVer == 0 || CURRVERSION < cutVer)
		{
			cutVer = CURRVERSION;
		}
		if (BASEVERSION > cutVer)
		{
			return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
		}
		ret = srcBuf.readInt32(ref this.iResultID);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = srcBuf.readInt16(ref this.nResultStrLen);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		// Counts are checked after they are read but before any allocation, so a value outside its
		// range never reaches an array size.
		if (0 > this.nResultStrLen)
		{
			return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
		}
		if (256 < this.nResultStrLen)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		// A count of 0 still gives an empty array, not null, so later pack or visualize calls can
		// index and copy without a null check.
		this.szResultStr = new sbyte[(int)this.nResultStrLen];
		if (this.nResultStrLen > 0)
		{
			int nResultStrNum = this.nResultStrLen;
			byte[] nResultStrByteArray = new byte[nResultStrNum];
			ret = srcBuf.readBytes(ref nResultStrByteArray, nResultStrNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			Buffer.BlockCopy(nResultStrByteArray, 0, this.szResultStr, 0, nResultStrNum);
		}
		ret = srcBuf.readInt32(ref this.iPlayMode);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = srcBuf.readUInt64(ref this.ullRoundID);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = srcBuf.readInt16(ref this.nSeatID);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = srcBuf.readInt16(ref this.nRelayToken);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = srcBuf.readInt8(ref this.chRelayConnAddrNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (0 > this.chRelayConnAddrNum)
		{
			return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
		}
		if (32 < this.chRelayConnAddrNum)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		// New objects are created for every live slot first, and then each one unpacks in order. A
		// failure midway leaves the remaining slots as fresh objects.
		this.astRelayConnAddr = new TGameRelayConnAddr[(int)this.chRelayConnAddrNum];
		for (int i = 0; i < this.chRelayConnAddrNum; ++i)
		{
			this.astRelayConnAddr[i] = new TGameRelayConnAddr();
		}
		for (int i = 0; i < this.chRelayConnAddrNum; ++i)
		{
			ret = this.astRelayConnAddr[i].unpack(ref srcBuf, cutVer);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		ret = srcBuf.readUInt8(ref this.bCfgAttrNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (20 < this.bCfgAttrNum)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		// A count of 0 gives an empty CfgAttr, and the loop reads nothing.
		this.CfgAttr = new int[(int)this.bCfgAttrNum];
		for (int i = 0; i < this.bCfgAttrNum; ++i)
		{
			ret = srcBuf.readInt32(ref this.CfgAttr[i]);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		ret = srcBuf.readInt16(ref this.nRelayInfoLen);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (0 > this.nRelayInfoLen)
		{
			return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
		}
		if (128 < this.nRelayInfoLen)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		this.szRelayInfo = new sbyte[(int)this.nRelayInfoLen];
		if (this.nRelayInfoLen > 0)
		{
			int szRelayInfoNum = this.nRelayInfoLen;
			byte[] szRelayInfoByteArray = new byte[szRelayInfoNum];
			ret = srcBuf.readBytes(ref szRelayInfoByteArray, szRelayInfoNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			Buffer.BlockCopy(szRelayInfoByteArray, 0, this.szRelayInfo, 0, szRelayInfoNum);
		}
		ret = srcBuf.readInt16(ref this.nEnterRoundNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (0 > this.nEnterRoundNum)
		{
			return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
		}
		if (20 < this.nEnterRoundNum)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		// The array replaces any earlier one, so entries left over from a previous construct or
		// load are dropped.
		this.astEnterRoundInfo = new TEnterRoundInfo[(int)this.nEnterRoundNum];
		for (int i = 0; i < this.nEnterRoundNum; ++i)
		{
			this.astEnterRoundInfo[i] = new TEnterRoundInfo();
		}
		for (int i = 0; i < this.nEnterRoundNum; ++i)
		{
			ret = this.astEnterRoundInfo[i].unpack(ref srcBuf, cutVer);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Same shape as the unpack wrapper: usedSize is set from the read buffer whether or not load
	/// succeeds.
	/// </summary>
	public TdrError.ErrorType load(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
	{
		if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
		{
			return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
		}
		TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
		TdrError.ErrorType ret = this.load(ref srcBuf, cutVer);
		usedSize = srcBuf.getUsedSize();
		return ret;
	}
	
	/// <summary>
	/// Reads the fixed-size form. Count fields are read but never used to size or limit a read, so
	/// every array is consumed at full capacity. The flat part is 492 bytes
	/// (4+2+256+4+8+2+2+1+1+80+2+128+2). To that are added 32 nested relay address records and 20
	/// enter-round records in their load form.
	/// </summary>
	public TdrError.ErrorType load(ref TdrReadBuf srcBuf, uint cutVer)
	{
		// disableEndian is called on the read buffer before any field is read. This is the only
		// method here that does it, and the setting stays on srcBuf after load returns.
		srcBuf.disableEndian();
		TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
		if (cutVer == 0 || CURRVERSION < cutVer)
		{
			cutVer = CURRVERSION;
		}
		if (BASEVERSION > cutVer)
		{
			return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
		}
		ret = srcBuf.readInt32(ref this.iResultID);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = srcBuf.readInt16(ref this.nResultStrLen);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		// The existing array is reused when it can hold 256 bytes. All 256 bytes are read one by
		// one, even when nResultStrLen is smaller.
		if (szResultStr == null || szResultStr.Length < 256)
		{
			szResultStr = new sbyte[256];
		}
		for (int i = 0; i < 256; ++i)
		{
			ret = srcBuf.readInt8(ref this.szResultStr[i]);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		ret = srcBuf.readInt32(ref this.iPlayMode);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = srcBuf.readUInt64(ref this.ullRoundID);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = srcBuf.readInt16(ref this.nSeatID);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = srcBuf.readInt16(ref this.nRelayToken);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = srcBuf.readInt8(ref this.chRelayConnAddrNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		// Slots are created only when the array is null or shorter than 32. All 32 records are
		// then loaded, whatever chRelayConnAddrNum says.
		if (astRelayConnAddr == null || astRelayConnAddr.Length < 32)
		{
			astRelayConnAddr = new TGameRelayConnAddr[32];
			for (int i = 0; i < 32; ++i)
			{
				astRelayConnAddr[i] = new TGameRelayConnAddr();
			}
		}
		for (int i = 0; i < 32; ++i)
		{
			ret = this.astRelayConnAddr[i].load(ref srcBuf, cutVer);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		ret = srcBuf.readUInt8(ref this.bCfgAttrNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		// All 20 ints are read whatever bCfgAttrNum is.
		if (CfgAttr == null || CfgAttr.Length < 20)
		{
			CfgAttr = new int[20];
		}
		for (int i = 0; i < 20; ++i)
		{
			ret = srcBuf.readInt32(ref this.CfgAttr[i]);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		ret = srcBuf.readInt16(ref this.nRelayInfoLen);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		// All 128 bytes are read whatever nRelayInfoLen is.
		if (szRelayInfo == null || szRelayInfo.Length < 128)
		{
			szRelayInfo = new sbyte[128];
		}
		for (int i = 0; i < 128; ++i)
		{
			ret = srcBuf.readInt8(ref this.szRelayInfo[i]);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		ret = srcBuf.readInt16(ref this.nEnterRoundNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (astEnterRoundInfo == null || astEnterRoundInfo.Length < 20)
		{
			astEnterRoundInfo = new TEnterRoundInfo[20];
			for (int i = 0; i < 20; ++i)
			{
				astEnterRoundInfo[i] = new TEnterRoundInfo();
			}
		}
		// All 20 entries load in turn, and the first failure is returned.
		for (int i = 0; i < 20; ++i)
		{
			ret = this.astEnterRoundInfo[i].load(ref srcBuf, cutVer);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Builds the text in a fresh TdrVisualBuf and copies it out to buffer. This happens even when
	/// visualize fails, so on error the caller gets the text up to the failing field.
	/// </summary>
	public TdrError.ErrorType visualize(ref String buffer, int indent, char separator)
	{
		TdrVisualBuf destBuf = new TdrVisualBuf();
		TdrError.ErrorType ret = this.visualize(ref destBuf, indent, separator);
		buffer = destBuf.getVisualBuf();
		return ret;
		
	}
	
	/// <summary>
	/// Prints fields in wire order with the same count range checks as pack. Arrays print only
	/// their live elements, and nested records print only when their slot is not null.
	/// </summary>
	public TdrError.ErrorType visualize(ref TdrVisualBuf destBuf, int indent, char separator)
	{
		TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
		ret = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iResultID]", "{0:d}", this.iResultID);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nResultStrLen]", "{0:d}", this.nResultStrLen);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (0 > this.nResultStrLen)
		{
			return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
		}
		if (256 < this.nResultStrLen)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		// printArray gets the live count. The bytes then follow in hex, for example 0x41, and a
		// single separator ends the array.
		ret = TdrBufUtil.printArray(ref destBuf, indent, separator, "[szResultStr]", this.nResultStrLen);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		for (int i = 0; i < this.nResultStrLen; ++i)
		{
			ret = destBuf.sprintf("0x{0:x2}", this.szResultStr[i]);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		ret = destBuf.sprintf("{0}", separator);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iPlayMode]", "{0:d}", this.iPlayMode);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[ullRoundID]", "{0:d}", this.ullRoundID);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nSeatID]", "{0:d}", this.nSeatID);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nRelayToken]", "{0:d}", this.nRelayToken);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		// Counts held as sbyte or byte are printed in hex, while the short and int counts are
		// printed in decimal.
		ret = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[chRelayConnAddrNum]", "0x{0:x2}", this.chRelayConnAddrNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (0 > this.chRelayConnAddrNum)
		{
			return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
		}
		if (32 < this.chRelayConnAddrNum)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		for (int i = 0; i < this.chRelayConnAddrNum; ++i)
		{
			if (this.astRelayConnAddr[i] != null)
			{
				ret = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[astRelayConnAddr]", i, true);
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
				// A negative indent is passed unchanged to nested records. Any other indent is
				// increased by one, so each nesting level is indented one step further.
				if (0 > indent)
				{
					ret = this.astRelayConnAddr[i].visualize(ref destBuf, indent, separator);
				}
				else
				{
					ret = this.astRelayConnAddr[i].visualize(ref destBuf, indent + 1, separator);
				}
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
			}
		}
		ret = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[bCfgAttrNum]", "0x{0:x2}", this.bCfgAttrNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (20 < this.bCfgAttrNum)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		// Unlike the byte arrays, CfgAttr values are printed in decimal, one sprintf per element.
		ret = TdrBufUtil.printArray(ref destBuf, indent, separator, "[CfgAttr]", this.bCfgAttrNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		for (int i = 0; i < this.bCfgAttrNum; ++i)
		{
			ret = destBuf.sprintf("{0:d}", this.CfgAttr[i]);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		ret = destBuf.sprintf("{0}", separator);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nRelayInfoLen]", "{0:d}", this.nRelayInfoLen);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (0 > this.nRelayInfoLen)
		{
			return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
		}
		if (128 < this.nRelayInfoLen)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		ret = TdrBufUtil.printArray(ref destBuf, indent, separator, "[szRelayInfo]", this.nRelayInfoLen);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		for (int i = 0; i < this.nRelayInfoLen; ++i)
		{
			ret = destBuf.sprintf("0x{0:x2}", this.szRelayInfo[i]);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
		}
		ret = destBuf.sprintf("{0}", separator);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		ret = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nEnterRoundNum]", "{0:d}", this.nEnterRoundNum);
		if (ret != TdrError.ErrorType.TDR_NO_ERROR)
		{
			return ret;
		}
		if (0 > this.nEnterRoundNum)
		{
			return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
		}
		if (20 < this.nEnterRoundNum)
		{
			return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
		}
		// Only slots below nEnterRoundNum are visited, so extra constructed or loaded entries
		// never appear in the output.
		for (int i = 0; i < this.nEnterRoundNum; ++i)
		{
			if (this.astEnterRoundInfo[i] != null)
			{
				ret = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[astEnterRoundInfo]", i, true);
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
				if (0 > indent)
				{
					ret = this.astEnterRoundInfo[i].visualize(ref destBuf, indent, separator);
				}
				else
				{
					ret = this.astEnterRoundInfo[i].visualize(ref destBuf, indent + 1, separator);
				}
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Checks the buffer length and size, wraps the buffer in a TdrReadBuf, and passes the result
	/// of the overload through unchanged.
	/// </summary>
	public TdrError.ErrorType getSizeInfo(byte[] buffer, int size, ref uint sizeInfo)
	{
		if (buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
		{
			return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
		}
		TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
		TdrError.ErrorType ret = this.getSizeInfo(srcBuf, ref sizeInfo);
		return ret;
	}

	/// <summary>
	/// Reads nothing from srcBuf, leaves sizeInfo unchanged, and always returns
	/// TDR_ERR_HAVE_NOT_SET_SIZEINFO.
	/// </summary>
	public TdrError.ErrorType getSizeInfo(TdrReadBuf srcBuf, ref uint sizeInfo)
	{
		return TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
	}
}
}
#pragma warning restore 1591
