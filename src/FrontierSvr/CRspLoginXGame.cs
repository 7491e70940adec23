/*
 * Encodes and decodes a login response record. The record holds a result code, a result byte
 * string of up to 256 entries, a player id, a play mode, a 64-bit round id and a player info block
 * of up to 1024 entries. Byte-array wrappers check the array and size, wrap it in a TdrWriteBuf or
 * TdrReadBuf, and hand off to the buffer overloads. Those overloads process fields strictly in
 * declaration order and return the first error. pack and unpack carry only as many array bytes as
 * each length field says, load reads both fixed slots in full, visualize renders the fields, and
 * construct sets defaults that the constructor does not.
 */
using System;
using tsf4g_tdr_csharp;
namespace FrontierSvr
{
 public class CRspLoginXGame : tsf4g_tdr_csharp.tsf4g_csharp_interface, tsf4g_tdr_csharp.IPackable, tsf4g_tdr_csharp.IUnpackable
 {
  public int iResultID;
  /// <summary>
  /// Count of used entries in szResultStr; pack, unpack and visualize accept only 0..256.
  /// </summary>
  public short nResultStrLen;
  public sbyte[] szResultStr;
  public int iPlayerID;
  public int iPlayMode;
  public ulong ullRoundID;
  /// <summary>
  /// Count of used entries in szPlayerInfo; the accepted range is 0..1024.
  /// </summary>
  public short nPlayerInfoLen;
  /// <summary>
  /// Both arrays start out null, and pack accepts that as long as the matching length is 0.
  /// </summary>
  public sbyte[] szPlayerInfo;
  public static readonly uint BASEVERSION = 1;
  /// <summary>
  /// With both versions at 1, any cutVer of 0 or above 1 is treated as 1, and no smaller non-zero
  /// value exists.
  /// </summary>
  public static readonly uint CURRVERSION = 1;
  /// <summary>
  /// Does not call construct, so a new instance holds iPlayerID 0 until construct sets it to -1.
  /// </summary>
  public CRspLoginXGame()
  {
  }
  /// <summary>
  /// Resets the scalars and both length fields but leaves the arrays alone; with the lengths at 0,
  /// pack writes none of their bytes.
  /// </summary>
  public TdrError.ErrorType construct()
  {
   TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
   iResultID=0;
   nResultStrLen=0;
   iPlayerID=-1;
   iPlayMode=0;
   ullRoundID=0;
   nPlayerInfoLen=0;
   return iRet;
  }
  public TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer) 
  {
   // Null, empty or undersized arrays are rejected before any buffer is built, and buffer and
   // usedSize stay unchanged.
   if(( buffer == null)||(buffer.GetLength(0) == 0)||(size > buffer.GetLength(0)))
    return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
   TdrWriteBuf destBuf=new TdrWriteBuf( ref buffer,size); 
   TdrError.ErrorType ret = pack(ref destBuf,cutVer);
   if(ret == TdrError.ErrorType.TDR_NO_ERROR)
   {
    // The caller's buffer and usedSize are replaced only when every field packed without error.
    buffer = destBuf.getBeginPtr();
    usedSize = destBuf.getUsedSize();
   }
   return ret;
  }
  public TdrError.ErrorType pack(ref TdrWriteBuf destBuf, uint cutVer)     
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
   
   // The write order here must match unpack and visualize field for field, because there are no
   // tags in the output.
   iRet = destBuf.writeInt32( iResultID);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = destBuf.writeInt16( nResultStrLen);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   // The length has already been written when these checks fail, so destBuf holds partial output
   // on that path.
   if ( 0 > nResultStrLen )
   {
    return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
   }
   if ( 256 < nResultStrLen )
   {
    return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
   } 
   
   // A null szResultStr passes; a non-null array shorter than nResultStrLen, for example 2 entries
   // for length 5, fails with VAR_ARRAY_CONFLICT.
   if(szResultStr != null && szResultStr.Length < nResultStrLen)
   {
    return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
   } 
   
   
   if(nResultStrLen > 0)
   {
    int len = (int)nResultStrLen;
    // Copies the first len sbytes bit for bit into a byte array, because writeBytes takes bytes.
    byte []tmp_szResultStr = new byte[len];
    Buffer.BlockCopy(szResultStr,0,tmp_szResultStr,0,len);
    iRet = destBuf.writeBytes(ref tmp_szResultStr,len);
    
    if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
    {
     return iRet;
    }
   }
   
   // The player fields follow straight after the result bytes, so their position shifts with
   // nResultStrLen: a length of 3 puts iPlayerID right after those 3 bytes.
   iRet = destBuf.writeInt32( iPlayerID);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = destBuf.writeInt32( iPlayMode);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = destBuf.writeUInt64( ullRoundID);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = destBuf.writeInt16( nPlayerInfoLen);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   if ( 0 > nPlayerInfoLen )
   {
    return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
   }
   // The player info block allows up to 1024 entries, four times the result string's limit.
   if ( 1024 < nPlayerInfoLen )
   {
    return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
   } 
   
   // Same rule as for szResultStr: a null array passes, but a short non-null array fails.
   if(szPlayerInfo != null && szPlayerInfo.Length < nPlayerInfoLen)
   {
    return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
   } 
   
   
   if(nPlayerInfoLen > 0)
   {
    int len = (int)nPlayerInfoLen;
    byte []tmp_szPlayerInfo = new byte[len];
    Buffer.BlockCopy(szPlayerInfo,0,tmp_szPlayerInfo,0,len);
    iRet = destBuf.writeBytes(ref tmp_szPlayerInfo,len);
    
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
   // usedSize is reported even when unpack fails, so it shows how many bytes were consumed before
   // the error.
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
   
   iRet = srcBuf.readInt32(ref iResultID);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = srcBuf.readInt16( ref nResultStrLen);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   // Rejects a bad length before it is used as an array size.
   if ( 0 > nResultStrLen )
   {
    return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
   }
   if ( 256 < nResultStrLen )
   {
    return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
   }
   // Replaces the previous array, so szResultStr.Length ends equal to nResultStrLen, and 0 gives
   // an empty array.
   szResultStr = new sbyte[nResultStrLen];
   
   if(nResultStrLen > 0)
   {
    int len = (int)nResultStrLen;
    byte []tmp_szResultStr = new byte[len];
    iRet = srcBuf.readBytes(ref tmp_szResultStr,len);
    if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
    {
     return iRet;
    }
    Buffer.BlockCopy(tmp_szResultStr,0,szResultStr,0,len);
   }
   
   // Read only after exactly nResultStrLen result bytes, mirroring pack's layout.
   iRet = srcBuf.readInt32(ref iPlayerID);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = srcBuf.readInt32(ref iPlayMode);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = srcBuf.readUInt64(ref ullRoundID);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = srcBuf.readInt16( ref nPlayerInfoLen);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   if ( 0 > nPlayerInfoLen )
   {
    return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
   }
   if ( 1024 < nPlayerInfoLen )
   {
    return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
   }
   // Sized to exactly nPlayerInfoLen, replacing any earlier array.
   szPlayerInfo = new sbyte[nPlayerInfoLen];
   
   if(nPlayerInfoLen > 0)
   {
    int len = (int)nPlayerInfoLen;
    byte []tmp_szPlayerInfo = new byte[len];
    iRet = srcBuf.readBytes(ref tmp_szPlayerInfo,len);
    if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
    {
     return iRet;
    }
    Buffer.BlockCopy(tmp_szPlayerInfo,0,szPlayerInfo,0,len);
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
   // Called on the caller's buffer before any read and not reverted, so the mode carries over to
   // later use of srcBuf.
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
   iRet = srcBuf.readInt32(ref iResultID);
    
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   // The length is stored but neither checked nor used to bound the fixed read below.
   iRet = srcBuf.readInt16(ref nResultStrLen);
    
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }

  // An array of 256 or more entries is reused and only its first 256 are overwritten; a null or
  // shorter one is replaced.
  if(szResultStr == null || szResultStr.Length < 256)
  {
    szResultStr = new sbyte[256];
  }
  // Always makes 256 readInt8 calls, so iPlayerID is read after the full slot. With nResultStrLen
  // 3, pack places iPlayerID after 3 bytes, but load expects it after 256.
  for(int i = 0;i < 256;i++)
  {
   iRet = srcBuf.readInt8( ref szResultStr[i]);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
  }
   iRet = srcBuf.readInt32(ref iPlayerID);
    
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = srcBuf.readInt32(ref iPlayMode);
    
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = srcBuf.readUInt64(ref ullRoundID);
    
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   iRet = srcBuf.readInt16(ref nPlayerInfoLen);
    
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }

  // Same reuse rule with a 1024-entry slot.
  if(szPlayerInfo == null || szPlayerInfo.Length < 1024)
  {
    szPlayerInfo = new sbyte[1024];
  }
  // Always consumes 1024 single-entry reads whatever nPlayerInfoLen holds, returning at the first
  // failed read.
  for(int i = 0;i < 1024;i++)
  {
   iRet = srcBuf.readInt8( ref szPlayerInfo[i]);
   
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

   iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iResultID]","{0:d}",iResultID);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
  
   iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nResultStrLen]","{0:d}",nResultStrLen);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   
   // Same range checks as pack, so the print loop below stays within 256 entries.
   if ( 0 > nResultStrLen )
   {
    return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
   }
   if ( 256 < nResultStrLen )
   {
    return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
   }
   iRet = TdrBufUtil.printArray(ref destBuf, indent, separator, "[szResultStr]",nResultStrLen);

   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   
   
   // Each entry is printed as 0x plus two hex digits, so 255 prints as 0xff; entries past
   // nResultStrLen are not shown.
   for(int i = 0; i < nResultStrLen; i++)
   {
    iRet = destBuf.sprintf("0x{0:x2}",szResultStr[i]);
    
    if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
    {
     return iRet;
    }
   }
   
   // The separator closes the result-string line before the next field.
   iRet = destBuf.sprintf("{0}",separator);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
 
   iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iPlayerID]","{0:d}",iPlayerID);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
  
   iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iPlayMode]","{0:d}",iPlayMode);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
  
   // The 64-bit round id uses the same {0:d} decimal format as the smaller integers.
   iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[ullRoundID]","{0:d}",ullRoundID);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
  
   iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nPlayerInfoLen]","{0:d}",nPlayerInfoLen);
   
   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   
   if ( 0 > nPlayerInfoLen )
   {
    return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
   }
   // A length over 1024 stops visualize here, after the earlier fields have already been printed.
   if ( 1024 < nPlayerInfoLen )
   {
    return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
   }
   iRet = TdrBufUtil.printArray(ref destBuf, indent, separator, "[szPlayerInfo]",nPlayerInfoLen);

   if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
   {
    return iRet;
   }
   
   
   // Only the first nPlayerInfoLen entries are printed, in the same 0x-prefixed hex form as the
   // result string.
   for(int i = 0; i < nPlayerInfoLen; i++)
   {
    iRet = destBuf.sprintf("0x{0:x2}",szPlayerInfo[i]);
    
    if(iRet != TdrError.ErrorType.TDR_NO_ERROR)
    {
     return iRet;
    }
   }
   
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
   // Checks only the array length against size, then delegates; sizeInfo is never written.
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
   // Reads nothing and leaves sizeInfo unchanged; TDR_ERR_HAVE_NOT_SET_SIZEINFO is the only result
   // this overload gives.
   return TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
  }
 }
}
