/*
 * Serializes a hello request made of a signed 16-bit length and up to 128 raw payload bytes. pack
 * and unpack use a variable form: the length, then exactly that many bytes. load reads a fixed
 * form: the length, then all 128 payload slots, after calling disableEndian on the reader.
 * visualize renders the fields as text. Each byte-array overload checks the caller's buffer, wraps
 * it in a TdrWriteBuf, TdrReadBuf or TdrVisualBuf, and delegates to the matching buffer overload,
 * which does the work.
 */
using System;
using tsf4g_tdr_csharp;
namespace FrontierSvr
{
	public class CReqHelloXGame : tsf4g_csharp_interface, IPackable, IUnpackable
	{
		/// <summary>
		/// BASEVERSION and CURRVERSION bound the cutVer accepted by pack, unpack and load; with
		/// both at 1, every cutVer ends up as 1 after clamping, so the too-small check cannot
		/// trigger.
		/// </summary>
		public static readonly uint BASEVERSION = 1;
		public static readonly uint CURRVERSION = 1;
		/// <summary>
		/// Number of meaningful bytes in szHelloData; pack, unpack and visualize reject it unless
		/// it is in 0..128.
		/// </summary>
		public short nHelloDataLen;
		/// <summary>
		/// Payload as signed bytes; unpack sizes it to exactly nHelloDataLen, while load makes it
		/// at least 128 long.
		/// </summary>
		public sbyte[] szHelloData;
		/// <summary>
		/// Sets no fields and only reports success, so any existing length and data are kept.
		/// </summary>
		public TdrError.ErrorType construct()
		{
			TdrError.ErrorType result = TdrError.ErrorType.TDR_NO_ERROR;
			return result;
		}
		/// <summary>
		/// The caller's buffer reference and usedSize are updated from the writer only on success;
		/// on any error both keep their old values.
		/// </summary>
		public TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
			{
				return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			TdrWriteBuf destBuf = new TdrWriteBuf(ref buffer, size);
			TdrError.ErrorType result = this.pack(ref destBuf, cutVer);
			if (result == TdrError.ErrorType.TDR_NO_ERROR)
			{
				buffer = destBuf.getBeginPtr();
				usedSize = destBuf.getUsedSize();
			}
			return result;
		}
		public TdrError.ErrorType pack(ref TdrWriteBuf destBuf, uint cutVer)
		{
			TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
			// A cutVer of zero or one above CURRVERSION is clamped to CURRVERSION, so 0 or 5 both
			// become 1.
			if (cutVer == 0u || CURRVERSION < cutVer)
			{
				cutVer = CURRVERSION;
			}
			if (BASEVERSION > cutVer)
			{
				return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}
			// The length goes out first so a reader knows how many payload bytes follow; the range
			// checks below run after it has been written.
			iRet = destBuf.writeInt16(this.nHelloDataLen);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			if (0 > this.nHelloDataLen)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			if (128 < this.nHelloDataLen)
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			// A non-null array must hold at least nHelloDataLen elements, because that many bytes
			// are copied out of it below.
			if (this.szHelloData != null && this.nHelloDataLen > this.szHelloData.Length)
			{
				return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
			}
			if (this.nHelloDataLen > 0)
			{
				// The sbyte payload is block-copied into a byte array because the writer takes
				// bytes; a length of 3 produces 2 + 3 = 5 bytes of output.
				int count = this.nHelloDataLen;
				byte[] data = new byte[count];
				Buffer.BlockCopy(this.szHelloData, 0, data, 0, count);
				iRet = destBuf.writeBytes(ref data, count);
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
			// usedSize is set even when unpacking fails, reporting how far the reader got.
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
			iRet = srcBuf.readInt16(ref this.nHelloDataLen);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			if (0 > this.nHelloDataLen)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			if (128 < this.nHelloDataLen)
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			// The array is replaced by one of exactly the declared length before reading, so a
			// failed read below leaves it zero-filled rather than holding old data.
			this.szHelloData = new sbyte[this.nHelloDataLen];
			if (this.nHelloDataLen > 0)
			{
				int count = this.nHelloDataLen;
				byte[] data = new byte[count];
				iRet = srcBuf.readBytes(ref data, count);
				if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return iRet;
				}
				Buffer.BlockCopy(data, 0, this.szHelloData, 0, count);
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
			// This path does not range-check the length and reads all 128 payload slots whatever
			// its value.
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
			iRet = srcBuf.readInt16(ref this.nHelloDataLen);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			// An existing array of 128 or more elements is reused, and only its first 128 entries
			// are overwritten.
			if (this.szHelloData == null || this.szHelloData.Length < 128)
			{
				this.szHelloData = new sbyte[128];
			}
			for (int i = 0; i < 128; i++)
			{
				iRet = srcBuf.readInt8(ref this.szHelloData[i]);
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
			// Output order is the length, an array header, each meaningful byte as two hex digits,
			// and a trailing separator; a negative sbyte such as -1 prints as 0xff.
			iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nHelloDataLen]", "{0:d}", new object[]
			{
				this.nHelloDataLen
			});
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			if (0 > this.nHelloDataLen)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			if (128 < this.nHelloDataLen)
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			iRet = TdrBufUtil.printArray(ref destBuf, indent, separator, "[szHelloData]", this.nHelloDataLen);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}
			for (int i = 0; i < this.nHelloDataLen; i++)
			{
				iRet = destBuf.sprintf("0x{0:x2}", new object[]
				{
					this.szHelloData[i]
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
		/// Returns TDR_ERR_HAVE_NOT_SET_SIZEINFO without reading srcBuf; the byte-array overload
		/// only checks the buffer before delegating here.
		/// </summary>
		public TdrError.ErrorType getSizeInfo(TdrReadBuf srcBuf, ref uint sizeInfo)
		{
			return TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
		}
	}
}
