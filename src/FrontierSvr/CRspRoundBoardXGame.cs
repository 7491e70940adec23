/*
 * Serializes a round-board response that carries a result code, a result string of up to 256
 * bytes, a play mode, a 64-bit round id and up to 20 TBoardRoundInfo entries. Each board entry is
 * handled by that type's own construct, pack, unpack, load and visualize. pack and unpack use a
 * variable form in which each count is followed by exactly that many items. load reads a fixed
 * form in which the full 256 string slots and all 20 boards are always read. Each byte-array
 * overload checks the buffer, wraps it, and delegates to the matching buffer overload.
 */
using System;
using tsf4g_tdr_csharp;
namespace FrontierSvr
{
	public class CRspRoundBoardXGame : tsf4g_csharp_interface, IPackable, IUnpackable
	{
		public static readonly uint BASEVERSION = 1;
		public static readonly uint CURRVERSION = 1;
		public int iResultID;
		/// <summary>
		/// Count of meaningful bytes in szResultStr; pack, unpack and visualize reject it unless it
		/// is in 0..256.
		/// </summary>
		public short nResultStrLen;
		public sbyte[] szResultStr;
		public int iPlayMode;
		public ulong ullRoundID;
		/// <summary>
		/// Count of valid entries in astRoundBoardInfo; pack, unpack and visualize reject it unless
		/// it is in 0..20.
		/// </summary>
		public short nRoundBoardNum;
		public TBoardRoundInfo[] astRoundBoardInfo;
		/// <summary>
		/// Zeroes the scalar fields and both counts, makes sure at least 20 board entries exist,
		/// then constructs the first 20 and stops at the first failure; szResultStr is left
		/// untouched.
		/// </summary>
		public TdrError.ErrorType construct()
		{
			TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
			this.iResultID = 0;
			this.nResultStrLen = 0;
			this.iPlayMode = 0;
			this.ullRoundID = 0uL;
			this.nRoundBoardNum = 0;
			// An array of 20 or more elements is reused as is, so its first 20 elements must
			// already be non-null for the construct calls below.
			if (this.astRoundBoardInfo == null || this.astRoundBoardInfo.Length < 20)
			{
				this.astRoundBoardInfo = new TBoardRoundInfo[20];
				for (int j = 0; j < 20; j++)
				{
					this.astRoundBoardInfo[j] = new TBoardRoundInfo();
				}
			}
			for (int i = 0; i < 20; i++)
			{
				iRet = this.astRoundBoardInfo[i].construct();
				if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return iRet;
				}
			}
			return iRet;
		}
		public TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
			{
				return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			TdrWriteBuf destBuf = new TdrWriteBuf(ref buffer, size);
			TdrError.ErrorType result = this.pack(ref destBuf, cutVer);
			// The caller's buffer and usedSize change only on success.
			if (result == TdrError.ErrorType.TDR_NO_ERROR)
			{
				buffer = destBuf.getBeginPtr();
				usedSize = destBuf.getUsedSize();
			}
			return result;
		}
		/// <summary>
		/// Wire order is iResultID (4 bytes), nResultStrLen (2), that many string bytes, iPlayMode
		/// (4), ullRoundID (8), nRoundBoardNum (2), then each board; a 3-byte string gives
		/// 4+2+3+4+8+2 = 23 bytes before the first board.
		/// </summary>
		public TdrError.ErrorType pack(ref TdrWriteBuf destBuf, uint cutVer)
		{
			TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
			// Zero or an over-large cutVer becomes CURRVERSION, and this clamped value is passed
			// on to every board.
			if (cutVer == 0u || CURRVERSION < cutVer)
			{
				cutVer = CURRVERSION;
			}
			if (BASEVERSION > cutVer)
			{
				return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}
			iRet = destBuf.writeInt32(this.iResultID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = destBuf.writeInt16(this.nResultStrLen);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			if (0 > this.nResultStrLen)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			if (256 < this.nResultStrLen)
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			// A non-null string array must hold at least nResultStrLen elements, because that many
			// bytes are copied out of it.
			if (this.szResultStr != null && this.nResultStrLen > this.szResultStr.Length)
			{
				return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
			}
			if (this.nResultStrLen > 0)
			{
				int count = this.nResultStrLen;
				byte[] data = new byte[count];
				Buffer.BlockCopy(this.szResultStr, 0, data, 0, count);
				iRet = destBuf.writeBytes(ref data, count);
				if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return iRet;
				}
			}
			iRet = destBuf.writeInt32(this.iPlayMode);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = destBuf.writeUInt64(this.ullRoundID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = destBuf.writeInt16(this.nRoundBoardNum);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			if (0 > this.nRoundBoardNum)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			if (20 < this.nRoundBoardNum)
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			if (this.astRoundBoardInfo != null && this.nRoundBoardNum > this.astRoundBoardInfo.Length)
			{
				return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
			}
			// Only the first nRoundBoardNum boards are written; any entries after them are
			// ignored.
			for (int i = 0; i < this.nRoundBoardNum; i++)
			{
				iRet = this.astRoundBoardInfo[i].pack(ref destBuf, cutVer);
				if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return iRet;
				}
			}
			return iRet;
		}
		public TdrError.ErrorType unpack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
			{
				return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
			TdrError.ErrorType result = this.unpack(ref srcBuf, cutVer);
			// usedSize is reported even on failure, showing how far the reader got.
			usedSize = srcBuf.getUsedSize();
			return result;
		}
		public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf, uint cutVer)
		{
			TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
			if (cutVer == 0u || CURRVERSION < cutVer)
			{
				cutVer = CURRVERSION;
			}
			if (BASEVERSION > cutVer)
			{
				return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}
			iRet = srcBuf.readInt32(ref this.iResultID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = srcBuf.readInt16(ref this.nResultStrLen);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			if (0 > this.nResultStrLen)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			if (256 < this.nResultStrLen)
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			// Replaced with an array of exactly the declared length before reading, so a failed
			// read leaves it zero-filled.
			this.szResultStr = new sbyte[this.nResultStrLen];
			if (this.nResultStrLen > 0)
			{
				int count = this.nResultStrLen;
				byte[] data = new byte[count];
				iRet = srcBuf.readBytes(ref data, count);
				if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return iRet;
				}
				Buffer.BlockCopy(data, 0, this.szResultStr, 0, count);
			}
			iRet = srcBuf.readInt32(ref this.iPlayMode);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = srcBuf.readUInt64(ref this.ullRoundID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = srcBuf.readInt16(ref this.nRoundBoardNum);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			if (0 > this.nRoundBoardNum)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			if (20 < this.nRoundBoardNum)
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			// The board array is rebuilt with exactly nRoundBoardNum fresh entries, so after
			// unpack it can be shorter than 20; construct and load then reallocate it because its
			// length is under 20.
			this.astRoundBoardInfo = new TBoardRoundInfo[this.nRoundBoardNum];
			for (int i = 0; i < this.nRoundBoardNum; i++)
			{
				this.astRoundBoardInfo[i] = new TBoardRoundInfo();
			}
			// Boards are read in order from the same reader, so each one starts where the previous
			// one ended.
			for (int j = 0; j < this.nRoundBoardNum; j++)
			{
				iRet = this.astRoundBoardInfo[j].unpack(ref srcBuf, cutVer);
				if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return iRet;
				}
			}
			return iRet;
		}
		public TdrError.ErrorType load(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
			{
				return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
			TdrError.ErrorType result = this.load(ref srcBuf, cutVer);
			usedSize = srcBuf.getUsedSize();
			return result;
		}
		public TdrError.ErrorType load(ref TdrReadBuf srcBuf, uint cutVer)
		{
			// Fixed layout: 256 string slots and all 20 boards are read whatever the counts say,
			// so 4+2+256+4+8+2 = 276 bytes come before the first board; neither count is
			// range-checked on this path.
			srcBuf.disableEndian();
			TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
			if (cutVer == 0u || CURRVERSION < cutVer)
			{
				cutVer = CURRVERSION;
			}
			if (BASEVERSION > cutVer)
			{
				return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}
			iRet = srcBuf.readInt32(ref this.iResultID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = srcBuf.readInt16(ref this.nResultStrLen);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			// An existing array of 256 or more elements is reused, and only its first 256 entries
			// are overwritten.
			if (this.szResultStr == null || this.szResultStr.Length < 256)
			{
				this.szResultStr = new sbyte[256];
			}
			for (int i = 0; i < 256; i++)
			{
				iRet = srcBuf.readInt8(ref this.szResultStr[i]);
				if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return iRet;
				}
			}
			iRet = srcBuf.readInt32(ref this.iPlayMode);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = srcBuf.readUInt64(ref this.ullRoundID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = srcBuf.readInt16(ref this.nRoundBoardNum);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			// An array shorter than 20, such as one left by unpack, is replaced by 20 fresh
			// entries; a longer one is reused, and its first 20 elements must be non-null.
			if (this.astRoundBoardInfo == null || this.astRoundBoardInfo.Length < 20)
			{
				this.astRoundBoardInfo = new TBoardRoundInfo[20];
				for (int j = 0; j < 20; j++)
				{
					this.astRoundBoardInfo[j] = new TBoardRoundInfo();
				}
			}
			for (int k = 0; k < 20; k++)
			{
				// Each board reads its own fixed layout through load, continuing from where the
				// previous board ended.
				iRet = this.astRoundBoardInfo[k].load(ref srcBuf, cutVer);
				if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return iRet;
				}
			}
			return iRet;
		}
		public TdrError.ErrorType visualize(ref string buffer, int indent, char separator)
		{
			TdrVisualBuf destBuf = new TdrVisualBuf();
			TdrError.ErrorType result = this.visualize(ref destBuf, indent, separator);
			buffer = destBuf.getVisualBuf();
			return result;
		}
		public TdrError.ErrorType visualize(ref TdrVisualBuf destBuf, int indent, char separator)
		{
			TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
			iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iResultID]", "{0:d}", new object[]
			{
				this.iResultID
			});
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nResultStrLen]", "{0:d}", new object[]
			{
				this.nResultStrLen
			});
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			if (0 > this.nResultStrLen)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			if (256 < this.nResultStrLen)
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			// The array header is followed by each meaningful string byte as two hex digits, then
			// one separator after the whole array.
			iRet = TdrBufUtil.printArray(ref destBuf, indent, separator, "[szResultStr]", this.nResultStrLen);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			for (int i = 0; i < this.nResultStrLen; i++)
			{
				iRet = destBuf.sprintf("0x{0:x2}", new object[]
				{
					this.szResultStr[i]
				});
				if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return iRet;
				}
			}
			iRet = destBuf.sprintf("{0}", new object[]
			{
				separator
			});
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iPlayMode]", "{0:d}", new object[]
			{
				this.iPlayMode
			});
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[ullRoundID]", "{0:d}", new object[]
			{
				this.ullRoundID
			});
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nRoundBoardNum]", "{0:d}", new object[]
			{
				this.nRoundBoardNum
			});
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			if (0 > this.nRoundBoardNum)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			if (20 < this.nRoundBoardNum)
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			// Null entries among the first nRoundBoardNum are skipped; each present one gets an
			// indexed header and is rendered one indent level deeper, but a negative indent is
			// passed on unchanged.
			for (int j = 0; j < this.nRoundBoardNum; j++)
			{
				if (this.astRoundBoardInfo[j] != null)
				{
					iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[astRoundBoardInfo]", j, true);
					if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
					{
						return iRet;
					}
					if (0 > indent)
					{
						iRet = this.astRoundBoardInfo[j].visualize(ref destBuf, indent, separator);
					}
					else
					{
						iRet = this.astRoundBoardInfo[j].visualize(ref destBuf, indent + 1, separator);
					}
					if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
					{
						return iRet;
					}
				}
			}
			return iRet;
		}
		public TdrError.ErrorType getSizeInfo(byte[] buffer, int size, ref uint sizeInfo)
		{
			if (buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
			{
				return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
			TdrError.ErrorType result = this.getSizeInfo(srcBuf, ref sizeInfo);
			return result;
		}
		/// <summary>
		/// Returns TDR_ERR_HAVE_NOT_SET_SIZEINFO without reading srcBuf, so both overloads can only
		/// report an error or that value.
		/// </summary>
		public TdrError.ErrorType getSizeInfo(TdrReadBuf srcBuf, ref uint sizeInfo)
		{
			return TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
		}
	}
}
