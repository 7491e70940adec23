/*
 * Carries a single signed byte, chLogoutReason, through the TDR pack, unpack, load and text paths.
 * The byte[] overloads check the array and size, wrap it, and delegate to the wrapper overloads.
 * Those overloads clamp the cut version and then move the one field.
 */
using System;


namespace FrontierSvr
{
	public class CReqLogoutXGame : tsf4g_tdr_csharp.tsf4g_csharp_interface,tsf4g_tdr_csharp.IPackable,tsf4g_tdr_csharp.IUnpackable
	{
		public CReqLogoutXGame()
		{
		}

		/// <summary>
		/// No setup happens; chLogoutReason stays 0 until it is assigned or read.
		/// </summary>
		public tsf4g_tdr_csharp.TdrError.ErrorType construct()
		{
		tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;
		return iRet;
		}

		/// <summary>
		/// Both versions are 1, so a cut version of 0, 1 or any larger value ends up as 1, and the
		/// too-small branch is not reached.
		/// </summary>
		public static readonly uint BASEVERSION = 1u;
		public static readonly uint CURRVERSION = 1u;


		/// <summary>
		/// Any sbyte value from -128 to 127 passes through; nothing here checks it against a list
		/// of reasons.
		/// </summary>
		public sbyte		chLogoutReason;	/*登出原因*/

		public tsf4g_tdr_csharp.TdrError.ErrorType pack(
			ref byte[] buffer,int size,ref int usedSize,UInt32 cutVer)
		{
			if( buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			tsf4g_tdr_csharp.TdrWriteBuf  destBuf = new tsf4g_tdr_csharp.TdrWriteBuf(ref buffer,size);

			tsf4g_tdr_csharp.TdrError.ErrorType iRet = pack(ref destBuf , cutVer );
                // On failure the caller's buffer reference and usedSize are left unchanged.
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

			// The whole body is this one signed byte; if the write buffer has no room, its error
			// is returned directly.
			iRet = destBuf.writeInt8( chLogoutReason );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [chLogoutReason]*/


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
			// usedSize is reported whether or not the read succeeded.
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

			iRet = srcBuf.readInt8(ref chLogoutReason );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [chLogoutReason]*/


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
			// Apart from this call, load reads exactly as unpack does: one signed byte after the
			// same version clamp.
			srcBuf.disableEndian();

			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

			if( cutVer == 0 || cutVer >  CURRVERSION ){
				cutVer = CURRVERSION;
			}

			if( cutVer <  BASEVERSION ){
				return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}

			iRet = srcBuf.readInt8(ref chLogoutReason );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR ){
				return iRet;
			}		/* [chLogoutReason]*/


			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType  visualize(
			ref String buffer, int indent, char separator)
		{
			tsf4g_tdr_csharp.TdrVisualBuf destBuf = new tsf4g_tdr_csharp.TdrVisualBuf();
			
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = visualize(ref destBuf, indent, separator);
			// The text is handed back even when visualize stops with an error.
			buffer = destBuf.getVisualBuf();
			return iRet;
		}

		public tsf4g_tdr_csharp.TdrError.ErrorType  visualize(
			ref tsf4g_tdr_csharp.TdrVisualBuf destBuf, int indent, char separator)
		{
			
			// The reason is shown as two hex digits with a 0x prefix, not in decimal like the
			// Int32 fields of the join request.
			tsf4g_tdr_csharp.TdrError.ErrorType iRet = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

/*[chLogoutReason]*/

			iRet = tsf4g_tdr_csharp.TdrBufUtil.printVariable(ref destBuf , indent , separator , "[chLogoutReason]" , "0x{0:x2}" , chLogoutReason );
			if(iRet != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR){
				return iRet;
			}

			return iRet;
		}


		public tsf4g_tdr_csharp.TdrError.ErrorType getSizeInfo(
		byte[] buffer, int size,ref UInt32 sizeInfo)
		{
			// Only the array length is checked here; the call below always answers
			// TDR_ERR_HAVE_NOT_SET_SIZEINFO and leaves sizeInfo as passed in.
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
