/*
 * Packs and unpacks the 14-byte message header that follows CCSHead, writing the fields in
 * declaration order: message ID, message type, sequence, source and destination flags, then source
 * and destination IDs. ConnectMgr.Send fills one header per message, and OnSvrDataRecevied reads
 * one to get the message ID. The ref TdrWriteBuf and TdrReadBuf overloads do the work; the
 * byte-array overloads only check and wrap the buffer.
 */
using System;
using tsf4g_tdr_csharp;
namespace TCPConnect
{
	public class MsgHead 
	{
		public ushort m_shMsgID;
		public Int16 m_shMsgType;
		public Int32 m_iMsgSeq;
		public sbyte m_bSrcFE;
		public byte m_bDstFE;
		public Int16 m_shSrcID;
		public Int16 m_shDstID;
		public MsgHead ()
		{
		}
		/// <summary>
		/// Returns TDR_ERR_INVALID_BUFFER_PARAMETER for a null or empty buffer, or for a size
		/// beyond its length; usedSize is updated only on success.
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
		/// Writes 2+2+4+1+1+2+2 = 14 bytes. The first failing write stops packing and its error is
		/// returned.
		/// </summary>
		public TdrError.ErrorType pack(ref TdrWriteBuf destBuf)
		{
			TdrError.ErrorType iRet =   TdrError.ErrorType.TDR_NO_ERROR;
			iRet = destBuf.writeUInt16(m_shMsgID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = destBuf.writeInt16(m_shMsgType);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = destBuf.writeInt32(m_iMsgSeq);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = destBuf.writeInt8(m_bSrcFE);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = destBuf.writeUInt8(m_bDstFE);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = destBuf.writeInt16(m_shSrcID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = destBuf.writeInt16(m_shDstID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			return iRet;
		}
		/// <summary>
		/// usedSize is set whether or not unpacking succeeds, giving the number of bytes consumed
		/// so far.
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
		/// <summary>
		/// Must read the same widths in the same order as pack. A short buffer stops at the first
		/// failed read, with the earlier fields already overwritten.
		/// </summary>
		public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf)
		{
			TdrError.ErrorType iRet =   TdrError.ErrorType.TDR_NO_ERROR;
			iRet = srcBuf.readUInt16(ref m_shMsgID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = srcBuf.readInt16(ref m_shMsgType);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = srcBuf.readInt32(ref m_iMsgSeq);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = srcBuf.readInt8(ref m_bSrcFE);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = srcBuf.readUInt8(ref m_bDstFE);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = srcBuf.readInt16(ref m_shSrcID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			iRet = srcBuf.readInt16(ref m_shDstID);
			if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return iRet;
			}

			return iRet;
		}
	}

}
