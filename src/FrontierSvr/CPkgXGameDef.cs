/*
 * Defines three request and response messages that convert between objects and byte buffers
 * through the tsf4g_tdr_csharp read and write buffers. In each class, the byte-array pack, unpack
 * and load overloads check the array, wrap it in a TdrWriteBuf or TdrReadBuf, and hand off to the
 * buffer overload that does the field-by-field work. Every core method first clamps cutVer against
 * BASEVERSION and CURRVERSION, then processes fields in declaration order and returns the first
 * error any step reports. In a variable-length field, a count is written or read first and then
 * bounds the array that follows. unpack sizes the array to that count, while load always reads the
 * full fixed capacity.
 */
using System;

namespace FrontierSvr
{
	/// <summary>
	/// Request carrying a play mode, a round id and up to 20 TRoundFinishInfo records, of which the
	/// first nRoundFinishNum are meaningful.
	/// </summary>
	public class CReqFinishRoundXGame : tsf4g_tdr_csharp.tsf4g_csharp_interface, tsf4g_tdr_csharp.IPackable, tsf4g_tdr_csharp.IUnpackable
	{
		/// <summary>
		/// Both constants are 1, so every cutVer passed in is normalized to 1 by the clamp in pack,
		/// unpack and load.
		/// </summary>
		public static readonly uint BASEVERSION = 1;
		public static readonly uint CURRVERSION = 1;	/* Current version */
		public int iPlayMode;
		public UInt64 ullRoundID;
		/// <summary>
		/// Count of used entries in astRoundFinishInfo. pack, unpack and visualize accept only 0 to
		/// 20 and fail with MINUS_REFER_VALUE or REFER_SURPASS_COUNT outside that range.
		/// </summary>
		public Int16 nRoundFinishNum;
		/// <summary>
		/// The capacity varies by path: construct and load leave at least 20 elements here, while
		/// unpack leaves exactly nRoundFinishNum elements.
		/// </summary>
		public TRoundFinishInfo[] astRoundFinishInfo;

		public CReqFinishRoundXGame()
		{
		}

		/// <summary>
		/// Resets the scalar fields to zero and makes sure 20 constructed records exist. It stops
		/// at the first record whose construct fails and returns that error.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType construct()
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			iPlayMode = 0;
			ullRoundID = 0;
			nRoundFinishNum = 0;
			// An existing array of 20 or more elements is reused rather than replaced; a null or
			// shorter one is swapped for 20 new records.
			if (astRoundFinishInfo == null || astRoundFinishInfo.Length < 20)
			{
				astRoundFinishInfo = new TRoundFinishInfo[20];
				for (int i = 0; i < 20; i++)
				{
					astRoundFinishInfo[i] = new TRoundFinishInfo();
				}
			}
			// Only the first 20 records are re-initialized, even when a reused array is longer.
			for (int i = 0; i < 20; i++)
			{
				iRet = astRoundFinishInfo[i].construct();
				if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			}
			return iRet;
		}

		/// <summary>
		/// Byte-array entry point for serialization. It rejects a null or empty buffer, or a size
		/// larger than the array, before anything is written.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;

			tsf4g_tdr_csharp.TdrWriteBuf destBuf = new tsf4g_tdr_csharp.TdrWriteBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = pack(ref destBuf, cutVer);
			// buffer and usedSize are updated only when the whole pack succeeded; on any error the
			// caller's usedSize keeps its previous value.
			if (iRet == tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR)
			{
				buffer = destBuf.getBeginPtr();
				usedSize = destBuf.getUsedSize();
			}
			return iRet;
		}

		/// <summary>
		/// Writes iPlayMode, ullRoundID, the count, and then that many records, each through the
		/// record's own pack with the same cutVer.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType pack(ref tsf4g_tdr_csharp.TdrWriteBuf destBuf, uint cutVer)
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			// Worked example: cutVer 0 becomes 1, cutVer 5 becomes 1, and cutVer 1 stays 1.
			if (cutVer==0 || CURRVERSION < cutVer) 	cutVer = CURRVERSION;
			// With both constants at 1 the clamped cutVer is always 1, so this return is reached
			// only if the constants are changed.
			if (BASEVERSION > cutVer) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;

			iRet = destBuf.writeInt32(iPlayMode);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = destBuf.writeUInt64(ullRoundID);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = destBuf.writeInt16(nRoundFinishNum);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			// The range checks run after the count has been written, so a rejected count returns
			// with the earlier fields already in destBuf.
			if (0 > nRoundFinishNum) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			if (20 < nRoundFinishNum) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			// Example: after an unpack of 3 records the array length is 3, and raising
			// nRoundFinishNum to 5 then makes pack fail here.
			if (astRoundFinishInfo != null && astRoundFinishInfo.Length < nRoundFinishNum) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
			// Only the first nRoundFinishNum records go out; entries beyond the count are not
			// serialized.
			for (int i = 0; i < nRoundFinishNum; i++)
			{
				iRet = astRoundFinishInfo[i].pack(ref destBuf, cutVer);
				if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			}
			return iRet;
		}

		/// <summary>
		/// Byte-array entry point for deserialization. usedSize is set from the read buffer whether
		/// or not unpack succeeded, so after a failure it shows how far reading got.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType unpack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;

			tsf4g_tdr_csharp.TdrReadBuf srcBuf = new tsf4g_tdr_csharp.TdrReadBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = unpack(ref srcBuf, cutVer);
			usedSize = srcBuf.getUsedSize();
			return iRet;
		}

		/// <summary>
		/// Reads the fields in the same order pack writes them and validates the count before
		/// allocating the record array.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType unpack(ref tsf4g_tdr_csharp.TdrReadBuf srcBuf, uint cutVer)
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			if (cutVer==0 || CURRVERSION < cutVer) 	cutVer = CURRVERSION;
			if (BASEVERSION > cutVer) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;

			iRet = srcBuf.readInt32(ref iPlayMode);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = srcBuf.readUInt64(ref ullRoundID);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = srcBuf.readInt16(ref nRoundFinishNum);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			if (0 > nRoundFinishNum) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			if (20 < nRoundFinishNum) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			// The array is replaced by one of exactly nRoundFinishNum elements. A count of 0
			// leaves an empty array, and any earlier records are discarded.
			astRoundFinishInfo = new TRoundFinishInfo[nRoundFinishNum];
			for(int i=0; i<nRoundFinishNum; ++i)
			{
				astRoundFinishInfo[i] = new TRoundFinishInfo();
			}
			// Each record reads its own bytes from srcBuf in turn. A failure partway leaves the
			// later records as freshly created, unread objects.
			for (int i = 0; i < nRoundFinishNum; i++)
			{
				iRet = astRoundFinishInfo[i].unpack(ref srcBuf, cutVer);
				if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			}
			return iRet;
		}

		/// <summary>
		/// Same wrapper shape as unpack, but it delegates to load; usedSize is likewise always
		/// assigned.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType load(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;

			tsf4g_tdr_csharp.TdrReadBuf srcBuf = new tsf4g_tdr_csharp.TdrReadBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = load(ref srcBuf, cutVer);
			usedSize = srcBuf.getUsedSize();
			return iRet;
		}

		/// <summary>
		/// Unlike unpack, this calls disableEndian on the source buffer before reading, and it
		/// reads all 20 record slots whatever value nRoundFinishNum has. The count is not
		/// range-checked here.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType load(ref tsf4g_tdr_csharp.TdrReadBuf srcBuf, uint cutVer)
		{
			srcBuf.disableEndian();
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			if (cutVer==0 || CURRVERSION < cutVer) 	cutVer = CURRVERSION;
			if (BASEVERSION > cutVer) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;

			iRet = srcBuf.readInt32(ref iPlayMode);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = srcBuf.readUInt64(ref ullRoundID);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = srcBuf.readInt16(ref nRoundFinishNum);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			// The array is reused when it already holds 20 or more records, as in construct.
			// Otherwise it is replaced with 20 new ones before loading.
			if (astRoundFinishInfo == null || astRoundFinishInfo.Length < 20)
			{
				astRoundFinishInfo = new TRoundFinishInfo[20];
				for (int i = 0; i < 20; i++)
				{
					astRoundFinishInfo[i] = new TRoundFinishInfo();
				}
			}
			// Exactly 20 records are consumed from the buffer, so the layout load expects has a
			// fixed size, independent of the count field.
			for (int i = 0; i < 20; i++)
			{
				iRet = astRoundFinishInfo[i].load(ref srcBuf, cutVer);
				if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			}
			return iRet;
		}

		/// <summary>
		/// Renders the message into a fresh TdrVisualBuf and returns its text through buffer, even
		/// when visualize reported an error partway.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType visualize(ref string buffer, int indent, char separator)
		{
			tsf4g_tdr_csharp.TdrVisualBuf visualBuf = new tsf4g_tdr_csharp.TdrVisualBuf();
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = visualize(ref visualBuf,indent,separator);
			buffer = visualBuf.getVisualBuf();
			return iRet;
		}

		/// <summary>
		/// Prints each scalar with its bracketed name. It then checks the count with the same
		/// bounds as pack before printing each used record.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType visualize(ref tsf4g_tdr_csharp.TdrVisualBuf destBuf, int indent, char separator)
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iPlayMode]", "{0:d}", new object[]{iPlayMode});
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf, indent, separator, "[ullRoundID]", "{0:d}", new object[]{ullRoundID});
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nRoundFinishNum]", "{0:d}", new object[]{nRoundFinishNum});
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			if (0 > nRoundFinishNum) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			if (20 < nRoundFinishNum) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			// Null entries within the count are skipped silently rather than printed or reported
			// as errors.
			for (int i = 0; i < nRoundFinishNum; i++ ) { 
				if (astRoundFinishInfo[i] == null) continue;
				iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf, indent, separator, "[astRoundFinishInfo]", i, true);
				if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
				// A negative indent is passed to nested records unchanged, while a zero or
				// positive indent is increased by one. Example: indent 2 prints each record's
				// fields at indent 3.
				if(0 > indent)
				{
					iRet = astRoundFinishInfo[i].visualize(ref destBuf, indent, separator);
				}
				else
				{
					iRet = astRoundFinishInfo[i].visualize(ref destBuf, indent+1, separator);
				}
				if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			}
			return iRet;
		}

		/// <summary>
		/// Validates the array and wraps it in a read buffer, then defers to the overload below.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType getSizeInfo(byte[] buffer, int size, ref uint sizeInfo)
		{
			if (buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;

			tsf4g_tdr_csharp.TdrReadBuf srcBuf = new tsf4g_tdr_csharp.TdrReadBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = getSizeInfo(srcBuf, ref sizeInfo);
			return iRet;
		}

		/// <summary>
		/// Always reports TDR_ERR_HAVE_NOT_SET_SIZEINFO and leaves sizeInfo untouched, so neither
		/// overload yields a size.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType getSizeInfo(tsf4g_tdr_csharp.TdrReadBuf srcBuf, ref uint sizeInfo)
		{
			return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
		}

	}

	/// <summary>
	/// Response carrying a result id and a result string of up to 256 signed bytes, whose used
	/// length is nResultStrLen.
	/// </summary>
	public class CRspFinishRoundXGame : tsf4g_tdr_csharp.tsf4g_csharp_interface, tsf4g_tdr_csharp.IPackable, tsf4g_tdr_csharp.IUnpackable
	{
		public static readonly uint BASEVERSION = 1;
		public static readonly uint CURRVERSION = 1;	/* Current version */
		public int iResultID;
		/// <summary>
		/// Number of meaningful bytes in szResultStr. pack, unpack and visualize accept 0 to 256.
		/// </summary>
		public Int16 nResultStrLen;
		/// <summary>
		/// After unpack this holds exactly nResultStrLen bytes; after load it holds at least 256.
		/// </summary>
		public SByte[] szResultStr;

		public CRspFinishRoundXGame()
		{
		}

		/// <summary>
		/// Does nothing to the fields and always returns TDR_NO_ERROR, so scalars keep their
		/// current values and szResultStr may still be null.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType construct()
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;

			tsf4g_tdr_csharp.TdrWriteBuf destBuf = new tsf4g_tdr_csharp.TdrWriteBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = pack(ref destBuf, cutVer);
			if (iRet == tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR)
			{
				buffer = destBuf.getBeginPtr();
				usedSize = destBuf.getUsedSize();
			}
			return iRet;
		}

		/// <summary>
		/// Writes iResultID, the length, then the first nResultStrLen bytes of szResultStr as raw
		/// bytes.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType pack(ref tsf4g_tdr_csharp.TdrWriteBuf destBuf, uint cutVer)
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			if (cutVer==0 || CURRVERSION < cutVer) 	cutVer = CURRVERSION;
			if (BASEVERSION > cutVer) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;

			iRet = destBuf.writeInt32(iResultID);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = destBuf.writeInt16(nResultStrLen);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			if (0 > nResultStrLen) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			if (256 < nResultStrLen) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			// Like the record array above, a string shorter than the declared length is rejected
			// before any of its bytes are written.
			if (szResultStr != null && szResultStr.Length < nResultStrLen) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
			if(nResultStrLen > 0)
			{
				int length = nResultStrLen;
			
				byte[] tmpdata = new byte[length];
				// Buffer.BlockCopy copies by byte offsets, and sbyte and byte are both one byte
				// wide, so each signed byte keeps its bit pattern. Example: a length of 3 copies
				// szResultStr[0..2] into tmpdata.
				Buffer.BlockCopy(szResultStr, 0, tmpdata, 0, length);
			
				iRet = destBuf.writeBytes(ref tmpdata, length);
				if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			}
			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType unpack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;

			tsf4g_tdr_csharp.TdrReadBuf srcBuf = new tsf4g_tdr_csharp.TdrReadBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = unpack(ref srcBuf, cutVer);
			usedSize = srcBuf.getUsedSize();
			return iRet;
		}

		/// <summary>
		/// Mirror of pack: reads the id and length, checks 0 to 256, then reads exactly that many
		/// bytes.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType unpack(ref tsf4g_tdr_csharp.TdrReadBuf srcBuf, uint cutVer)
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			if (cutVer==0 || CURRVERSION < cutVer) 	cutVer = CURRVERSION;
			if (BASEVERSION > cutVer) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;

			iRet = srcBuf.readInt32(ref iResultID);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = srcBuf.readInt16(ref nResultStrLen);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			if (0 > nResultStrLen) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			if (256 < nResultStrLen) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			// The string array is always reallocated to the read length. A length of 0 yields an
			// empty array, and no bytes are read.
			szResultStr = new SByte[nResultStrLen];
			if(nResultStrLen > 0)
			{
				int length = nResultStrLen;
			
				byte[] tmpdata = new byte[length];
				// Bytes are read into a byte[] first and then block-copied into the sbyte[]. A
				// failed read returns before szResultStr is filled, leaving it all zeros.
				iRet = srcBuf.readBytes(ref tmpdata, length);
				if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
				Buffer.BlockCopy(tmpdata, 0, szResultStr, 0, length);

			}
			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType load(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;

			tsf4g_tdr_csharp.TdrReadBuf srcBuf = new tsf4g_tdr_csharp.TdrReadBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = load(ref srcBuf, cutVer);
			usedSize = srcBuf.getUsedSize();
			return iRet;
		}

		/// <summary>
		/// Calls disableEndian and then always reads 256 single bytes, whatever nResultStrLen says.
		/// The length is neither range-checked nor used to limit the read.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType load(ref tsf4g_tdr_csharp.TdrReadBuf srcBuf, uint cutVer)
		{
			srcBuf.disableEndian();
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			if (cutVer==0 || CURRVERSION < cutVer) 	cutVer = CURRVERSION;
			if (BASEVERSION > cutVer) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;

			iRet = srcBuf.readInt32(ref iResultID);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = srcBuf.readInt16(ref nResultStrLen);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			// An existing array of 256 or more bytes is reused, and only its first 256 entries are
			// overwritten.
			if (szResultStr == null || szResultStr.Length < 256)
			{
				szResultStr = new SByte[256];
			}
			for (int i = 0; i < 256; i++)
			{
				iRet = srcBuf.readInt8(ref szResultStr[i]);
				if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			}
			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType visualize(ref string buffer, int indent, char separator)
		{
			tsf4g_tdr_csharp.TdrVisualBuf visualBuf = new tsf4g_tdr_csharp.TdrVisualBuf();
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = visualize(ref visualBuf,indent,separator);
			buffer = visualBuf.getVisualBuf();
			return iRet;
		}

		/// <summary>
		/// Prints the id and length, then writes the used bytes of the string in hex after a
		/// printArray header, ending with the separator.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType visualize(ref tsf4g_tdr_csharp.TdrVisualBuf destBuf, int indent, char separator)
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iResultID]", "{0:d}", new object[]{iResultID});
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nResultStrLen]", "{0:d}", new object[]{nResultStrLen});
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			if (0 > nResultStrLen) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			if (256 < nResultStrLen) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			iRet = tsf4g_tdr_csharp.TdrBufUtil.printArray(ref destBuf, indent, separator, "[szResultStr]", nResultStrLen);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			for (int i = 0; i < nResultStrLen; i++)
			{
				// Each byte is formatted with the two-digit hex pattern "0x{0:x2}"; only indices
				// below nResultStrLen are printed.
				iRet = destBuf.sprintf("0x{0:x2}", new object[]{szResultStr[i]});
				if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			}
			// A separator is appended once after the byte list, even when the length is 0 and no
			// bytes were printed.
			iRet = destBuf.sprintf("{0}", new object[]{separator});
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			return iRet;

		}

		public tsf4g_tdr_csharp.TdrError.ErrorType getSizeInfo(byte[] buffer, int size, ref uint sizeInfo)
		{
			if (buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;

			tsf4g_tdr_csharp.TdrReadBuf srcBuf = new tsf4g_tdr_csharp.TdrReadBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = getSizeInfo(srcBuf, ref sizeInfo);
			return iRet;
		}

		/// <summary>
		/// Always returns TDR_ERR_HAVE_NOT_SET_SIZEINFO; sizeInfo is never written.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType getSizeInfo(tsf4g_tdr_csharp.TdrReadBuf srcBuf, ref uint sizeInfo)
		{
			return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
		}

	}

	/// <summary>
	/// Request that identifies a round by play mode and round id, with no variable-length fields.
	/// </summary>
	public class CReqRoundBoardXGame : tsf4g_tdr_csharp.tsf4g_csharp_interface, tsf4g_tdr_csharp.IPackable, tsf4g_tdr_csharp.IUnpackable
	{
		public static readonly uint BASEVERSION = 1;
		public static readonly uint CURRVERSION = 1;	/* Current version */
		public int iPlayMode;
		public UInt64 ullRoundID;

		public CReqRoundBoardXGame()
		{
		}

		/// <summary>
		/// Always succeeds and leaves iPlayMode and ullRoundID unchanged.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType construct()
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;

			tsf4g_tdr_csharp.TdrWriteBuf destBuf = new tsf4g_tdr_csharp.TdrWriteBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = pack(ref destBuf, cutVer);
			if (iRet == tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR)
			{
				buffer = destBuf.getBeginPtr();
				usedSize = destBuf.getUsedSize();
			}
			return iRet;
		}

		/// <summary>
		/// Writes iPlayMode and then ullRoundID. There is no count or array, so only the buffer
		/// writes themselves can fail after the version clamp.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType pack(ref tsf4g_tdr_csharp.TdrWriteBuf destBuf, uint cutVer)
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			if (cutVer==0 || CURRVERSION < cutVer) 	cutVer = CURRVERSION;
			if (BASEVERSION > cutVer) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;

			iRet = destBuf.writeInt32(iPlayMode);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = destBuf.writeUInt64(ullRoundID);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType unpack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;

			tsf4g_tdr_csharp.TdrReadBuf srcBuf = new tsf4g_tdr_csharp.TdrReadBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = unpack(ref srcBuf, cutVer);
			usedSize = srcBuf.getUsedSize();
			return iRet;
		}

		/// <summary>
		/// Reads the two fields in the order pack writes them.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType unpack(ref tsf4g_tdr_csharp.TdrReadBuf srcBuf, uint cutVer)
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			if (cutVer==0 || CURRVERSION < cutVer) 	cutVer = CURRVERSION;
			if (BASEVERSION > cutVer) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;

			iRet = srcBuf.readInt32(ref iPlayMode);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = srcBuf.readUInt64(ref ullRoundID);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType load(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;

			tsf4g_tdr_csharp.TdrReadBuf srcBuf = new tsf4g_tdr_csharp.TdrReadBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = load(ref srcBuf, cutVer);
			usedSize = srcBuf.getUsedSize();
			return iRet;
		}

		/// <summary>
		/// Identical to unpack except for the disableEndian call on the source buffer before
		/// reading.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType load(ref tsf4g_tdr_csharp.TdrReadBuf srcBuf, uint cutVer)
		{
			srcBuf.disableEndian();
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			if (cutVer==0 || CURRVERSION < cutVer) 	cutVer = CURRVERSION;
			if (BASEVERSION > cutVer) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;

			iRet = srcBuf.readInt32(ref iPlayMode);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = srcBuf.readUInt64(ref ullRoundID);
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType visualize(ref string buffer, int indent, char separator)
		{
			tsf4g_tdr_csharp.TdrVisualBuf visualBuf = new tsf4g_tdr_csharp.TdrVisualBuf();
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = visualize(ref visualBuf,indent,separator);
			buffer = visualBuf.getVisualBuf();
			return iRet;
		}

		/// <summary>
		/// Prints the two fields in declaration order. With no nested data, the indent is used as
		/// given.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType visualize(ref tsf4g_tdr_csharp.TdrVisualBuf destBuf, int indent, char separator)
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iPlayMode]", "{0:d}", new object[]{iPlayMode});
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf, indent, separator, "[ullRoundID]", "{0:d}", new object[]{ullRoundID});
			if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) return iRet;
			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType getSizeInfo(byte[] buffer, int size, ref uint sizeInfo)
		{
			if (buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;

			tsf4g_tdr_csharp.TdrReadBuf srcBuf = new tsf4g_tdr_csharp.TdrReadBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = getSizeInfo(srcBuf, ref sizeInfo);
			return iRet;
		}

		/// <summary>
		/// Like the other messages, this always reports that size info is not set.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType getSizeInfo(tsf4g_tdr_csharp.TdrReadBuf srcBuf, ref uint sizeInfo)
		{
			return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
		}

	}

}
