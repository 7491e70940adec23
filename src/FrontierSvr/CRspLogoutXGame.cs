/*
 * Serializes a logout response that carries a result code, a logout reason and two byte strings,
 * each string sent as an Int16 length followed by that many bytes. pack writes the fields in the
 * order iResultID, nResultStrLen, szResultStr, chLogoutReason, nLogoutStrLen, szLogoutStr. unpack
 * reads them back in that order and sizes each array to its length. load follows the same order
 * but always makes 256 one-byte reads per string, whatever the length says. visualize prints each
 * length and then only that many array elements, in hex.
 */
using System;


namespace FrontierSvr
{
	public class CRspLogoutXGame : tsf4g_tdr_csharp.tsf4g_csharp_interface,tsf4g_tdr_csharp.IPackable,tsf4g_tdr_csharp.IUnpackable
	{
		public CRspLogoutXGame()
		{
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType construct()
		{
		tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;
		return iRet;
		}

		/// <summary>
		/// Both are 1, so every cut version is clamped to 1 and the too-small check cannot trigger.
		/// </summary>
		public static readonly uint BASEVERSION = 1u;
		public static readonly uint CURRVERSION = 1u;


		public Int32		iResultID;
		/// <summary>
		/// Each length must stay in 0..256 for pack, unpack and visualize. For pack it also must
		/// not exceed the length of a non-null array.
		/// </summary>
		public Int16		nResultStrLen;	/*result string 长度*/
		public sbyte[]		szResultStr;	/*result string*/
		public sbyte		chLogoutReason;	/*登出原因*/
		public Int16		nLogoutStrLen;	/*登出提示字符串长度*/
		public sbyte[]		szLogoutStr;	/*登出提示字符串*/

		public tsf4g_tdr_csharp.TdrError.ErrorType pack(
			ref byte[] buffer,int size,ref int usedSize,UInt32 cutVer)
		{
			if( buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			tsf4g_tdr_csharp.TdrWriteBuf  destBuf = new tsf4g_tdr_csharp.TdrWriteBuf(ref buffer,size);

			tsf4g_tdr_csharp.TdrError.ErrorType iRet = pack(ref destBuf , cutVer );
                // On error, buffer and usedSize are left as they were, even though some fields may
                // already sit in destBuf.
                if (iRet == tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR)
                {
                    buffer = destBuf.getBeginPtr();
                    usedSize = destBuf.getUsedSize();
                }
			return iRet;


		}


		public tsf4g_tdr_csharp.TdrError.ErrorType pack(
			 ref tsf4g_tdr_csharp.TdrWriteBuf destBuf,UInt32 cutVer )
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;


			if( cutVer == 0 || CURRVERSION < cutVer ){
				cutVer = CURRVERSION;
			}

			if( BASEVERSION > cutVer ){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}

			iRet = destBuf.writeInt32( iResultID );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [iResultID]*/

			// The length goes into destBuf before it is checked. When one of the three checks
			// below fails, the length is already written and the error is returned without the
			// string.
			iRet = destBuf.writeInt16( nResultStrLen );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [nResultStrLen]*/
			if( 0 > nResultStrLen){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			if( 256 < nResultStrLen){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			// A null array passes this check; only a non-null array shorter than the length is
			// refused. For example, nResultStrLen 5 with a 3-element array returns
			// TDR_ERR_VAR_ARRAY_CONFLICT.
			if( szResultStr != null && szResultStr.Length < nResultStrLen ){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
			}

			// Only the first nResultStrLen elements are sent. With length 5 and an 8-element
			// array, elements 0 to 4 are copied into a byte array and written, and elements 5 to 7
			// are dropped. A length of 0 writes nothing after the length field.
			if( 0 < nResultStrLen)
			{
				int iSequenceSize = (int)nResultStrLen;
				byte[] temp = new byte[iSequenceSize];
				// BlockCopy copies raw bytes, so each sbyte keeps its bit pattern in the byte
				// array; -1 becomes 255.
				Buffer.BlockCopy(szResultStr, 0, temp, 0, iSequenceSize);

			    iRet = destBuf.writeBytes(ref temp,iSequenceSize );
			    if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
					return iRet;
			    }
			}		/*[szResultStr]*/


			iRet = destBuf.writeInt8( chLogoutReason );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [chLogoutReason]*/

			iRet = destBuf.writeInt16( nLogoutStrLen );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [nLogoutStrLen]*/
			// The same rules apply as for the result string: 0 to 256, and no longer than a
			// non-null szLogoutStr.
			if( 0 > nLogoutStrLen){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			if( 256 < nLogoutStrLen){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			if( szLogoutStr != null && szLogoutStr.Length < nLogoutStrLen ){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
			}

			if( 0 < nLogoutStrLen)
			{
				int iSequenceSize = (int)nLogoutStrLen;
				byte[] temp = new byte[iSequenceSize];
				Buffer.BlockCopy(szLogoutStr, 0, temp, 0, iSequenceSize);

			    iRet = destBuf.writeBytes(ref temp,iSequenceSize );
			    if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
					return iRet;
			    }
			}		/*[szLogoutStr]*/


			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType unpack(
			ref byte[] buffer,int size,ref int usedSize,UInt32 cutVer)
		{
			if( buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}


			tsf4g_tdr_csharp.TdrReadBuf srcBuf = new tsf4g_tdr_csharp.TdrReadBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = unpack(ref srcBuf , cutVer);
			usedSize = srcBuf.getUsedSize();
			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType unpack(
			ref tsf4g_tdr_csharp.TdrReadBuf srcBuf,UInt32 cutVer )
		{
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			if( cutVer == 0 || CURRVERSION < cutVer ){
				cutVer = CURRVERSION;
			}

			if( BASEVERSION > cutVer ){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}

			iRet = srcBuf.readInt32(ref iResultID );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [iResultID]*/

			iRet = srcBuf.readInt16(ref nResultStrLen );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [nResultStrLen]*/

			// The negative check has to come before the allocation below, because creating an
			// array with a negative size throws instead of returning an error code.
			if( 0 > nResultStrLen){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}

			// A length above 256 is refused before any string byte is read, and szResultStr then
			// keeps whatever array it held before.
			if( 256 < nResultStrLen){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}

			// The array is replaced on every unpack and sized to the length just read, so a length
			// of 0 leaves an empty array rather than null.
			szResultStr = new sbyte[nResultStrLen];	/*动态数组*/		
			if( 0 < nResultStrLen)
			{
				int iSequenceSize = (int)nResultStrLen;
				byte[] temp = new byte[iSequenceSize];

			    // If fewer bytes remain than the length asks for, the readBytes error is returned
			    // and szResultStr stays a zero-filled array of the new size.
			    iRet = srcBuf.readBytes(ref temp,iSequenceSize);
			    if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
					return iRet;
			    }
				Buffer.BlockCopy(temp, 0, szResultStr, 0, iSequenceSize);

			}		/*[szResultStr]*/


			iRet = srcBuf.readInt8(ref chLogoutReason );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [chLogoutReason]*/

			iRet = srcBuf.readInt16(ref nLogoutStrLen );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [nLogoutStrLen]*/

			if( 0 > nLogoutStrLen){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}

			if( 256 < nLogoutStrLen){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}

			// As for the result string: the length is validated, a new array of that size is made,
			// then the bytes are copied in.
			szLogoutStr = new sbyte[nLogoutStrLen];	/*动态数组*/		
			if( 0 < nLogoutStrLen)
			{
				int iSequenceSize = (int)nLogoutStrLen;
				byte[] temp = new byte[iSequenceSize];

			    iRet = srcBuf.readBytes(ref temp,iSequenceSize);
			    if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
					return iRet;
			    }
				Buffer.BlockCopy(temp, 0, szLogoutStr, 0, iSequenceSize);

			}		/*[szLogoutStr]*/


			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType load(
			ref byte[] buffer,int size,ref int usedSize,UInt32 cutVer )
		{
			if( buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			tsf4g_tdr_csharp.TdrReadBuf srcBuf = new tsf4g_tdr_csharp.TdrReadBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = load(ref srcBuf , cutVer );
			usedSize = srcBuf.getUsedSize();
			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType load(
			ref tsf4g_tdr_csharp.TdrReadBuf srcBuf,UInt32 cutVer)
		{
			// load turns endian handling off on the reader and, unlike unpack, does not check
			// either length against 0..256.
			srcBuf.disableEndian();

			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			if( cutVer == 0 || cutVer >  CURRVERSION ){
				cutVer = CURRVERSION;
			}

			if( cutVer <  BASEVERSION ){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}

			iRet = srcBuf.readInt32(ref iResultID );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [iResultID]*/

			iRet = srcBuf.readInt16(ref nResultStrLen);
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}
            // An existing array of at least 256 elements is reused; otherwise a new 256-element
            // array is made. An array longer than 256 keeps its old contents beyond index 255.
            if (szResultStr == null || szResultStr.Length < 256)
            {
                szResultStr = new sbyte[256];
            }
            // Exactly 256 single bytes are read no matter what nResultStrLen holds. With a length
            // of 5, the other 251 bytes are still consumed and stored, so callers must use the
            // length to know how many are meaningful. A short buffer stops the loop and returns
            // the read error.
            for (int i = 0; i < 256; i++)
            {
                iRet = srcBuf.readInt8(ref szResultStr[i]);
                if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }		/*[szResultStr]*/


			iRet = srcBuf.readInt8(ref chLogoutReason );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [chLogoutReason]*/

			iRet = srcBuf.readInt16(ref nLogoutStrLen);
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}
            // The same fixed 256-byte read is used as for the result string.
            if (szLogoutStr == null || szLogoutStr.Length < 256)
            {
                szLogoutStr = new sbyte[256];
            }
            for (int i = 0; i < 256; i++)
            {
                iRet = srcBuf.readInt8(ref szLogoutStr[i]);
                if (iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }		/*[szLogoutStr]*/


			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType  visualize(
			ref String buffer, int indent, char separator)
		{
			tsf4g_tdr_csharp.TdrVisualBuf destBuf = new tsf4g_tdr_csharp.TdrVisualBuf();
			
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = visualize(ref destBuf, indent, separator);
			buffer = destBuf.getVisualBuf();
			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType  visualize(
			ref tsf4g_tdr_csharp.TdrVisualBuf destBuf, int indent, char separator)
		{
			
			// Fields are printed in wire order: the Int32 and Int16 values in decimal, the reason
			// and the string elements as two-digit hex.
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

/*[iResultID]*/

			iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf , indent , separator , "[iResultID]" , "{0:d}" , iResultID );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR){
				return iRet;
			}
/*[nResultStrLen]*/

			iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf , indent , separator , "[nResultStrLen]" , "{0:d}" , nResultStrLen );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR){
				return iRet;
			}
			// The length has already been printed when these checks run, so an out-of-range length
			// appears in the text before the error is returned.
			if( 0 > nResultStrLen){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}

			if( 256 < nResultStrLen){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}

			// After the array heading from printArray, the loop prints one 0x-prefixed hex item
			// per element up to the length, with nothing between items, and a single separator
			// ends the list.
			iRet = tsf4g_tdr_csharp.TdrBufUtil.printArray(ref destBuf , indent , separator , "[szResultStr]" , nResultStrLen );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR){
				return iRet;
			}
			for(int i0=0;i0 < nResultStrLen; ++i0)
			{
			    iRet = destBuf.sprintf("0x{0:x2}" ,szResultStr[i0] );
			    if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR){
					return iRet;
			    }
			}		
			iRet = destBuf.sprintf("{0}",separator );
		    if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR){
				return iRet;
		    }
/*[chLogoutReason]*/

			iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf , indent , separator , "[chLogoutReason]" , "0x{0:x2}" , chLogoutReason );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR){
				return iRet;
			}
/*[nLogoutStrLen]*/

			iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf , indent , separator , "[nLogoutStrLen]" , "{0:d}" , nLogoutStrLen );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR){
				return iRet;
			}
			if( 0 > nLogoutStrLen){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}

			if( 256 < nLogoutStrLen){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}

			iRet = tsf4g_tdr_csharp.TdrBufUtil.printArray(ref destBuf , indent , separator , "[szLogoutStr]" , nLogoutStrLen );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR){
				return iRet;
			}
			for(int i0=0;i0 < nLogoutStrLen; ++i0)
			{
			    iRet = destBuf.sprintf("0x{0:x2}" ,szLogoutStr[i0] );
			    if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR){
					return iRet;
			    }
			}		
			iRet = destBuf.sprintf("{0}",separator );
		    if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR){
				return iRet;
		    }

			return iRet;
		}


		public tsf4g_tdr_csharp.TdrError.ErrorType getSizeInfo(
		byte[] buffer, int size,ref UInt32 sizeInfo)
		{
			// Size info is not defined for this message; the call below always returns
			// TDR_ERR_HAVE_NOT_SET_SIZEINFO without touching sizeInfo.
			if( buffer.GetLength(0) == 0 || size > buffer.GetLength(0)){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}

			tsf4g_tdr_csharp.TdrReadBuf srcBuf = new tsf4g_tdr_csharp.TdrReadBuf(ref buffer,size);
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = getSizeInfo(srcBuf ,ref sizeInfo);
			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType getSizeInfo(
		 tsf4g_tdr_csharp.TdrReadBuf srcBuf, ref UInt32 sizeInfo)
		{
			return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
		} /*TDR_ERR_HAVE_NOT_SET_SIZEINFO*/
	}
}
