/*
 * Serializes and parses the outer frame header that ConnectMgr puts in front of every framed
 * message, using the TDR write and read buffers. pack(ref TdrWriteBuf) and unpack(ref TdrReadBuf)
 * walk the fields in one fixed wire order: total length, version, sequence, dialog ID, UIN, body
 * flag, option length, then the option bytes. That order differs from the field declaration order,
 * so the two methods must be changed together. The byte-array overloads only check the buffer and
 * wrap it in a TDR buffer. packLength rewrites the leading two bytes once the rest of a message is
 * built, so the total length can be filled in last.
 */
using System;
using tsf4g_tdr_csharp;
namespace TCPConnect
{
	public class CCSHead 
	{
		/// <summary>
		/// Written first on the wire, so packLength can overwrite it at offset 0 once the full
		/// message size is known.
		/// </summary>
		public short m_nTotalLength;
		public short m_nVer;
		public short m_nDialogID;
		public int m_iSeq;
		public uint m_iUin;
		public byte m_byBodyFlag;
		/// <summary>
		/// Count of option bytes: pack writes only this many bytes of m_abyOption, and unpack
		/// allocates m_abyOption to exactly this size.
		/// </summary>
		public byte m_byOptLength;
		public byte[] m_abyOption;
		public CCSHead ()
		{
		}
		/// <summary>
		/// Returns TDR_ERR_INVALID_BUFFER_PARAMETER for a null or empty buffer, or for a size
		/// larger than the array; usedSize is set only when packing succeeds.
		/// </summary>
		public TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize)
		{
		if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
		{
			return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
		}
		
		TdrWriteBuf destBuf = new TdrWriteBuf(ref buffer, size);
		
		TdrError.ErrorType iRet =   pack(ref destBuf);
		if (iRet == TdrError.ErrorType.TDR_NO_ERROR)
		{
		    	buffer = destBuf.getBeginPtr();
					usedSize = destBuf.getUsedSize();
		}
		
		return iRet;
}
		/// <summary>
		/// Writes usedSize as an unsigned 16-bit value through a fresh write buffer over the same
		/// array, so it lands in the first two bytes where pack put m_nTotalLength. Example: a
		/// 60-byte message gets 60 written there, and the rest of the buffer stays as packed.
		/// </summary>
		public TdrError.ErrorType packLength(ref byte[] buffer, int size, ushort usedSize)
		{
		if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
		{
			return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
		}
		
		TdrWriteBuf destBuf = new TdrWriteBuf(ref buffer, size);
		
			TdrError.ErrorType iRet =   TdrError.ErrorType.TDR_NO_ERROR;
			iRet = destBuf.writeUInt16(usedSize);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

		
		return iRet;
}
		/// <summary>
		/// The fixed part is 16 bytes (2+2+4+2+4+1+1), followed by m_byOptLength option bytes. The
		/// first failing write ends packing and its error is returned, leaving a partly written
		/// buffer.
		/// </summary>
		public TdrError.ErrorType pack(ref TdrWriteBuf destBuf)
		{
			TdrError.ErrorType iRet =   TdrError.ErrorType.TDR_NO_ERROR;
			iRet = destBuf.writeInt16(m_nTotalLength);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = destBuf.writeInt16(m_nVer);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = destBuf.writeInt32(m_iSeq);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = destBuf.writeInt16(m_nDialogID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = destBuf.writeUInt32(m_iUin);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = destBuf.writeUInt8(m_byBodyFlag);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = destBuf.writeUInt8(m_byOptLength);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			if (0 > m_byOptLength)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;				
			}				
			if (null !=  m_abyOption && m_abyOption.Length < m_byOptLength)
			{
				return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
			}	
		
		  if (m_byOptLength > 0)
			{
				int iCount = m_byOptLength;
				
		                byte[] m_abyOption_temp = new byte[iCount];

				System.Buffer.BlockCopy(m_abyOption, 0, m_abyOption_temp, 0, iCount);
				iRet = destBuf.writeBytes(ref m_abyOption_temp, iCount);
				if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return iRet;
				}
			}

			return iRet;
		}
		/// <summary>
		/// Unlike pack, this sets usedSize even when unpacking fails, reporting how far the reader
		/// got.
		/// </summary>
		public TdrError.ErrorType unpack(ref byte[] buffer, int size, ref int usedSize)
		{
		if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
		{
			return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
		}
		
		TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
		
		TdrError.ErrorType iRet =   unpack(ref srcBuf);

		usedSize = srcBuf.getUsedSize();
		
		return iRet;
}
		public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf)
		{
			TdrError.ErrorType iRet =   TdrError.ErrorType.TDR_NO_ERROR;
			iRet = srcBuf.readInt16(ref m_nTotalLength);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = srcBuf.readInt16(ref m_nVer);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = srcBuf.readInt32(ref m_iSeq);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = srcBuf.readInt16(ref m_nDialogID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = srcBuf.readUInt32(ref m_iUin);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = srcBuf.readUInt8(ref m_byBodyFlag);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = srcBuf.readUInt8(ref m_byOptLength);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			if (0 > m_byOptLength)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;				
			}				
			// The array is reallocated on every unpack, so a zero length leaves an empty array
			// rather than null.
			m_abyOption = new byte[m_byOptLength];
		
		  if (m_byOptLength > 0)
			{
				int iCount = m_byOptLength;
				
		                byte[] m_abyOption_temp = new byte[iCount];

				iRet = srcBuf.readBytes(ref m_abyOption_temp, iCount);
				if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return iRet;
				}

				System.Buffer.BlockCopy(m_abyOption_temp, 0, m_abyOption, 0, iCount);			
			}

			return iRet;
		}
	}

}
