/*
 * Serializes a login request record in the TDR buffer format: a numeric id, a request-source code,
 * a nested TClientInfo and a length-prefixed session byte array. Each operation has a byte-array
 * wrapper that checks the array and size, wraps it in a TdrWriteBuf or TdrReadBuf, and calls the
 * buffer overload. The buffer overload walks the fields in one fixed order and returns the first
 * result that is not TDR_NO_ERROR. pack and unpack carry only nSessionLen session bytes, while
 * load calls disableEndian and reads a fixed 256-slot session area. visualize prints the same
 * fields as text, and getSizeInfo does no parsing.
 */
using System;
using tsf4g_tdr_csharp;
namespace FrontierSvr
{
 public class CReqLoginXGame : tsf4g_tdr_csharp.tsf4g_csharp_interface, tsf4g_tdr_csharp.IPackable, tsf4g_tdr_csharp.IUnpackable
 {
  public uint dwUin;
  public int iRequestSource;
  public TClientInfo stClientInfo;
  /// <summary>
  /// Number of meaningful entries at the front of szSession; pack, unpack and visualize reject
  /// values below 0 or above 256.
  /// </summary>
  public short nSessionLen;
  /// <summary>
  /// unpack resizes this array to exactly nSessionLen, while load makes it at least 256 long.
  /// </summary>
  public sbyte[] szSession;
  /// <summary>
  /// Version window for cutVer; with both values at 1, every cutVer passed in ends up as 1.
  /// </summary>
  public static readonly uint BASEVERSION = 1;
  public static readonly uint CURRVERSION = 1;
  public CReqLoginXGame()
  {
   // Created here because pack, unpack, load and visualize call into stClientInfo without a null
   // check.
   stClientInfo = new TClientInfo();
  }
  /// <summary>
  /// Leaves every field as it is and only reports success.
  /// </summary>
  public TdrError.ErrorType construct()
  {
   TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
   return iRet;
  }
  public TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer) 
  {
   // Rejects a null or empty array, or a size larger than the array, before any buffer is built;
   // buffer and usedSize stay untouched on this path.
   if(( buffer == null)||(buffer.GetLength(0) == 0)||(size > buffer.GetLength(0)))
    return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
   TdrWriteBuf destBuf=new TdrWriteBuf( ref buffer,size); 
   TdrError.ErrorType ret = pack(ref destBuf,cutVer);
   if(ret == TdrError.ErrorType.TDR_NO_ERROR)
   {
    // buffer and usedSize are replaced only on success, so a failed pack leaves the caller's
    // values alone even if destBuf already holds partial output.
    buffer = destBuf.getBeginPtr();
    usedSize = destBuf.getUsedSize();
   }
   return ret;
  }
  public TdrError.ErrorType pack(ref TdrWriteBuf destBuf, uint cutVer)     
  {
   TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
   // A cutVer of 0 or above CURRVERSION becomes CURRVERSION: for example 0 becomes 1 and 7 becomes
   // 1. The same value is then passed to stClientInfo.
   if((cutVer == 0) || (CURRVERSION < cutVer))
   {
    cutVer = CURRVERSION;
   }  
   
   if(BASEVERSION > cutVer)
   {
    return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL; 
   }
   
   iRet = destBuf.writeUInt32( dwUin);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = destBuf.writeInt32( iRequestSource);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = stClientInfo.pack(ref destBuf, cutVer);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = destBuf.writeInt16( nSessionLen);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   // These range checks run after the length has been written, so on failure destBuf already holds
   // the length field.
   if ( 0 > nSessionLen )
   {
    return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
   }
   if ( 256 < nSessionLen )
   {
    return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
   } 
   
   // A null szSession passes this check, but a non-null array shorter than the length fails: 5
   // entries with nSessionLen 10 gives VAR_ARRAY_CONFLICT.
   if(szSession != null && szSession.Length < nSessionLen)
   {
    return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
   } 
   
   
   if(nSessionLen > 0)
   {
    int len = (int)nSessionLen;
    // writeBytes takes a byte array, so the first len sbytes are copied bit for bit through
    // Buffer.BlockCopy into a temporary. A length of 0 writes nothing after the length field.
    byte []tmp_szSession = new byte[len];
    Buffer.BlockCopy(szSession,0,tmp_szSession,0,len);
    iRet = destBuf.writeBytes(ref tmp_szSession,len);
    
    if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
    {
     return iRet;
    }
   }
   
   return iRet;
  }
  public TdrError.ErrorType unpack(ref byte[] buffer, int size, ref int usedSize, uint cutVer) 
  {
   if(( buffer == null)||(buffer.GetLength(0) == 0)||(size > buffer.GetLength(0)))
    return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
   TdrReadBuf srcBuf = new TdrReadBuf( ref buffer,size);
   TdrError.ErrorType ret = unpack(ref srcBuf,cutVer);
   // usedSize is set whether or not unpack succeeded, so after a failure it shows how far reading
   // got.
   usedSize = srcBuf.getUsedSize();
   return ret;
  }
  
  public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf, uint cutVer)     
  {
   TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
   if((cutVer == 0) || (CURRVERSION < cutVer))
   {
    cutVer = CURRVERSION;
   }  
   
   if(BASEVERSION > cutVer)
   {
    return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL; 
   }
   
   iRet = srcBuf.readUInt32(ref dwUin);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = srcBuf.readInt32(ref iRequestSource);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = stClientInfo.unpack(ref srcBuf, cutVer);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = srcBuf.readInt16( ref nSessionLen);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   // Checked before the allocation below, so a length read from the input never sizes szSession
   // outside 0..256.
   if ( 0 > nSessionLen )
   {
    return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
   }
   if ( 256 < nSessionLen )
   {
    return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
   }
   // Replaces any previous array, so afterwards szSession.Length equals nSessionLen; a length of 0
   // gives an empty array.
   szSession = new sbyte[nSessionLen];
   
   if(nSessionLen > 0)
   {
    int len = (int)nSessionLen;
    byte []tmp_szSession = new byte[len];
    iRet = srcBuf.readBytes(ref tmp_szSession,len);
    if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
    {
     return iRet;
    }
    Buffer.BlockCopy(tmp_szSession,0,szSession,0,len);
   }
   
   return iRet;
  }
  public TdrError.ErrorType load(ref byte[] buffer, int size, ref int usedSize, uint cutVer) 
  {
   if(( buffer == null)||(buffer.GetLength(0) == 0)||(size > buffer.GetLength(0)))
    return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
   TdrReadBuf srcBuf=new TdrReadBuf( ref buffer,size);
   TdrError.ErrorType ret = load(ref srcBuf,cutVer);
   usedSize = srcBuf.getUsedSize();
   return ret;
  }

  public TdrError.ErrorType load(ref TdrReadBuf srcBuf,uint cutVer)    
  {
   // Called on the caller's buffer and not reverted here, so later reads through the same srcBuf
   // keep whatever mode this sets.
   srcBuf.disableEndian();
   TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
   if((cutVer == 0) || (CURRVERSION < cutVer))
   {
    cutVer = CURRVERSION;
   }  
   
   if(BASEVERSION > cutVer)
   {
    return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL; 
   }
   iRet = srcBuf.readUInt32(ref dwUin);
    
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = srcBuf.readInt32(ref iRequestSource);
    
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = stClientInfo.load(ref srcBuf, cutVer);
    
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   // The length read here is stored but neither range-checked nor used to limit the session read
   // below.
   iRet = srcBuf.readInt16(ref nSessionLen);
    
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }

  // An existing array of 256 or more entries is reused and only its first 256 are overwritten; a
  // shorter or null one is replaced.
  if(szSession == null || szSession.Length < 256)
  {
    szSession = new sbyte[256];
  }
  // Always makes 256 readInt8 calls, whatever nSessionLen says, and stops at the first failed
  // read.
  for(int i = 0;i < 256;i++)
  {
   iRet = srcBuf.readInt8( ref szSession[i]);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
  }
   
   return iRet;
  }
  public TdrError.ErrorType visualize(ref string buffer, int indent, char separator)
  {
   TdrVisualBuf destBuf=new TdrVisualBuf(); 
   TdrError.ErrorType ret = visualize(ref destBuf,indent,separator);
   buffer = destBuf.getVisualBuf();
   return ret;
  }
  public TdrError.ErrorType visualize(ref TdrVisualBuf destBuf, int indent, char separator)
  {
   TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;

   iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[dwUin]","{0:d}",dwUin);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
  
   iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iRequestSource]","{0:d}",iRequestSource);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }

   iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[stClientInfo]", true);
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   
   // A negative indent is passed through unchanged; otherwise the nested fields print one level
   // deeper, so indent 2 becomes 3.
   if(0 > indent)
   {   
    iRet = stClientInfo.visualize(ref destBuf, indent,separator);
   }
   else
   {   
    iRet = stClientInfo.visualize(ref destBuf, indent+1,separator);
   }
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   
   iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nSessionLen]","{0:d}",nSessionLen);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   
   // Same range as pack, checked here so the loop below never indexes past 256 entries.
   if ( 0 > nSessionLen )
   {
    return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
   }
   if ( 256 < nSessionLen )
   {
    return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
   }
   iRet = TdrBufUtil.printArray(ref destBuf, indent, separator, "[szSession]",nSessionLen);

   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   
   
   // Each entry is printed as 0x plus two hex digits, so 10 prints as 0x0a; only the first
   // nSessionLen entries are shown.
   for(int i = 0; i < nSessionLen; i++)
   {
    iRet = destBuf.sprintf("0x{0:x2}",szSession[i]);
    
    if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
    {
     return iRet;
    }
   }
   
   // The separator ends the array's line of hex values.
   iRet = destBuf.sprintf("{0}",separator);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   
   return iRet;
  }
  /// get information of meta which described by specified version.
  /// \param buffer a packed buffer
  /// \param size size of the packed buffer
  /// \param sizeInfo get sizeinfo here.
  /// \return TDR_NO_ERROR if suc, others if fails.
  public TdrError.ErrorType getSizeInfo(byte[] buffer, int size, ref uint sizeInfo)
  {
   // This overload checks only the array length against size before delegating, and sizeInfo is
   // never written.
   if(buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
    return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
   TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
   TdrError.ErrorType ret = getSizeInfo(srcBuf, ref sizeInfo);
   return ret;
  }
  
  /// get information of meta which described by specified version.
  /// \param srcBuf stream of the packed buffer
  /// \param sizeInfo get sizeinfo here.
  /// \return TDR_NO_ERROR if suc, others if fails.
  public TdrError.ErrorType getSizeInfo(TdrReadBuf srcBuf,ref uint sizeInfo) 
  {
   // Does not read srcBuf or set sizeInfo, so any call reaching this overload gets
   // TDR_ERR_HAVE_NOT_SET_SIZEINFO.
   return TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
  }
 }
}
