/*
 * Defines two message records, a round-finish record and a round-enter record, each of which moves
 * its fields between an object and a TDR buffer in four ways: pack writes the fields in
 * declaration order, unpack reads them back, load reads a fixed-width layout after calling
 * disableEndian, and visualize prints them as text. Each variable-length array is governed by a
 * count field that precedes it. Pack and unpack handle only that many elements and reject counts
 * above a fixed cap, while load always reads the full capacity. The byte-array overloads wrap the
 * caller's array in a TdrReadBuf or TdrWriteBuf and delegate to the buffer overloads, which do the
 * field work.
 */
namespace FrontierSvr
{
	using System;
	using tsf4g_tdr_csharp;
	/// <summary>
	/// Round result for one player: ID, score, a signed result code and up to 16 integer attributes
	/// whose live count is bAttrNum.
	/// </summary>
	public class TRoundFinishInfo : tsf4g_csharp_interface,IPackable, IUnpackable
	{
		public TRoundFinishInfo ()
		{
		}
		public int 		iPlayerID;
		public int 		iScore;
		public sbyte 		chRoundResult;
		public byte 		bAttrNum;
		/// <summary>
		/// Attribute values; pack, unpack and visualize use only the first bAttrNum entries, and
		/// that count must be at most 16, while load fills all 16 slots.
		/// </summary>
		public int[] 		Attr;
		/// <summary>
		/// Resets the scalar fields (player ID to -1, the rest to 0) without touching Attr, so old
		/// array contents stay but go unused while bAttrNum is 0.
		/// </summary>
		public TdrError.ErrorType construct()
		{
			TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
			this.iPlayerID = (int)(-1);
			this.iScore = (int)(0);
			this.chRoundResult = (sbyte)(0);
			this.bAttrNum = (byte)(0);
			return ret;
		}
		/// <summary>
		/// size must not exceed the array length. On success buffer is reassigned from getBeginPtr
		/// and usedSize gets the byte count; on failure neither ref argument is changed.
		/// </summary>
		public TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if ( (null == buffer) || (0 == buffer.GetLength(0)) ||  (size > buffer.GetLength(0)))
			{
				return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			TdrWriteBuf destBuf = new TdrWriteBuf(ref buffer, size); 
			TdrError.ErrorType ret = pack(ref destBuf, cutVer);
			if (ret == TdrError.ErrorType.TDR_NO_ERROR)
			{
				buffer = destBuf.getBeginPtr();
				usedSize = destBuf.getUsedSize();
			}
			return ret;
		}
		/// <summary>
		/// Writes iPlayerID (4 bytes), iScore (4), chRoundResult (1), bAttrNum (1), then bAttrNum
		/// 4-byte attributes; for bAttrNum 3 that is 4+4+1+1+12 = 22 bytes. Any write error stops
		/// the sequence and is returned unchanged.
		/// </summary>
		public TdrError.ErrorType pack(ref TdrWriteBuf destBuf, uint cutVer)
		{
			TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
			
			// Clamps the version: 0 or anything above CURRVERSION becomes CURRVERSION, so with
			// both constants at 1 a cutVer of 0 or 5 becomes 1 and the TOO_SMALL branch below is
			// not reached.
			if ((cutVer == 0) || (cutVer > CURRVERSION))
			{
				cutVer = CURRVERSION;
			}
			if (cutVer < BASEVERSION)
			{
				return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}
			
			
			ret = destBuf.writeInt32(this.iPlayerID);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			ret = destBuf.writeInt32(this.iScore);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			ret = destBuf.writeInt8(this.chRoundResult);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			ret = destBuf.writeUInt8(this.bAttrNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			// The count byte is already written when this cap check runs, so a rejected count
			// leaves the scalar fields in destBuf; the byte-array wrapper then returns the error
			// without setting usedSize.
			if ( this.bAttrNum > 16 )
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			// A non-null Attr shorter than bAttrNum is rejected before any element is written.
			if ( (null != this.Attr) && (this.Attr.Length < this.bAttrNum))
			{
				return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
			}
			for (int i = 0; i < this.bAttrNum; ++i)
			{
				ret = destBuf.writeInt32(this.Attr[i]);
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
			}
			
			return ret;
		}
		
		
		/// <summary>
		/// usedSize is set to the bytes consumed even when the read fails, so it shows how far
		/// parsing got.
		/// </summary>
		public TdrError.ErrorType unpack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if ( (null == buffer) || (0 == buffer.GetLength(0)) ||  (size > buffer.GetLength(0)))
			{
				return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size); 
			TdrError.ErrorType ret = unpack(ref srcBuf, cutVer);
			usedSize =  srcBuf.getUsedSize();
			return ret;
		}
		/// <summary>
		/// Reads the fields in the same order and widths that pack writes, and rejects a count
		/// above 16 before allocating the array.
		/// </summary>
		public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf, uint cutVer)
		{
			TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
			
			if ((cutVer == 0) || (cutVer > CURRVERSION))
			{
				cutVer = CURRVERSION;
			}
			if (cutVer < BASEVERSION)
			{
				return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}
			
			
			ret = srcBuf.readInt32(ref this.iPlayerID);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			ret = srcBuf.readInt32(ref this.iScore);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			ret = srcBuf.readInt8(ref this.chRoundResult);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			ret = srcBuf.readUInt8(ref this.bAttrNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			if (this.bAttrNum > 16 )
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			// Attr is replaced by a new array of exactly bAttrNum entries. A count of 0 gives an
			// empty array, and a failure partway through the loop leaves the later slots at zero.
			this.Attr = (int[])(new int[this.bAttrNum]);
			for (int i=0; i < this.bAttrNum; ++i)
			{
				ret = srcBuf.readInt32(ref this.Attr[i]);
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
			}
			
			return ret;
		}
		
		public TdrError.ErrorType load(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if ( (null == buffer) || (0 == buffer.GetLength(0)) ||  (size > buffer.GetLength(0)))
			{
				return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size); 
			TdrError.ErrorType ret = load(ref srcBuf, cutVer);
			usedSize =  srcBuf.getUsedSize();
			return ret;
		}
		
		/// <summary>
		/// Reads a fixed-width image rather than the counted form. All 16 attribute slots are read
		/// whatever bAttrNum says, so each record takes 4+4+1+1+16*4 = 74 bytes, and bAttrNum is
		/// not range-checked here.
		/// </summary>
		public TdrError.ErrorType load(ref TdrReadBuf srcBuf, uint cutVer)
		{
			// Called before the first read, so whatever setting it applies to srcBuf covers every
			// field read below.
			srcBuf.disableEndian();
			TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
			
			if ((cutVer == 0) || (cutVer > CURRVERSION))
			{
				cutVer = CURRVERSION;
			}
			if (cutVer < BASEVERSION)
			{
				return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}
			
			
			ret = srcBuf.readInt32(ref this.iPlayerID);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			ret = srcBuf.readInt32(ref this.iScore);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			ret = srcBuf.readInt8(ref this.chRoundResult);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			ret = srcBuf.readUInt8(ref this.bAttrNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			// An existing array with at least 16 entries is reused in place, so any entries past
			// the sixteenth keep their old values. Otherwise a new 16-slot array is allocated.
			if ((null == this.Attr) || (this.Attr.Length < 16))
			{
				this.Attr = (int[])(new int[16]);
			}
			for (int i=0; i < 16; ++i)
			{
				ret = srcBuf.readInt32(ref this.Attr[i]);
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
			}
			
			return ret;
		}
		
		/// <summary>
		/// Returns the text gathered so far even when rendering stops early, so a partial dump
		/// comes back together with the error.
		/// </summary>
		public TdrError.ErrorType visualize(ref string buffer,int indent, char separator)
		{
			TdrVisualBuf destBuf = new TdrVisualBuf();
			TdrError.ErrorType ret = visualize(ref destBuf, indent, separator);
			buffer = destBuf.getVisualBuf();
			return ret;
		}
		
        /// <summary>
        /// Prints each scalar as a labeled entry, with the count and result code in two-digit hex.
        /// Then comes an array header carrying the count, each element, and one closing separator.
        /// </summary>
        public TdrError.ErrorType visualize(ref TdrVisualBuf destBuf, int indent, char separator)
        {
            TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
            ret = TdrBufUtil.printVariable(ref destBuf, indent, separator,
						  "[iPlayerID]", "{0:d}", this.iPlayerID);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
            ret = TdrBufUtil.printVariable(ref destBuf, indent, separator,
						  "[iScore]", "{0:d}", this.iScore);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
            ret = TdrBufUtil.printVariable(ref destBuf, indent, separator,
						  "[chRoundResult]", "0x{0:x2}", this.chRoundResult);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
            ret = TdrBufUtil.printVariable(ref destBuf, indent, separator,
						  "[bAttrNum]", "0x{0:x2}", this.bAttrNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			// The count is range-checked before Attr is indexed, because the fields are public and
			// can hold any value when visualize runs.
			if (this.bAttrNum > 16)
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			ret = TdrBufUtil.printArray(ref destBuf, indent, separator,
						  "[Attr]", this.bAttrNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			for (int i = 0; i < this.bAttrNum; ++i)
			{
				ret = destBuf.sprintf("{0:d}", this.Attr[i]);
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
            return ret;
        }
		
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
        /// No size information is defined for this record, so this always returns
        /// TDR_ERR_HAVE_NOT_SET_SIZEINFO and leaves sizeInfo unchanged.
        /// </summary>
        public TdrError.ErrorType getSizeInfo(TdrReadBuf srcBuf, ref uint sizeInfo)
        {
			return TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
        }
		/// <summary>
		/// Bounds for cutVer clamping; both are 1, so there is a single layout version.
		/// </summary>
		public static readonly  uint BASEVERSION = 1 ; 
		public static readonly  uint CURRVERSION = 1 ; 
	}
	
	/// <summary>
	/// Round entry for one player: an ID, up to 20 integer attributes counted by bIntAttrNum, and a
	/// signed-byte payload of up to 256 bytes whose length is nEnterBufLen.
	/// </summary>
	public class TEnterRoundInfo : tsf4g_csharp_interface,IPackable, IUnpackable
	{
		public TEnterRoundInfo ()
		{
		}
		public int 		iPlayerID;
		public byte 		bIntAttrNum;
		public int[] 		IntAttr;
		public short 		nEnterBufLen;
		public sbyte[] 		szEnterBuf;
		/// <summary>
		/// Sets the ID to -1 and both counts to 0; the arrays are left as they are.
		/// </summary>
		public TdrError.ErrorType construct()
		{
			TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
			this.iPlayerID = (int)(-1);
			this.bIntAttrNum = (byte)(0);
			this.nEnterBufLen = (short)(0);
			return ret;
		}
		public TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if ( (null == buffer) || (0 == buffer.GetLength(0)) ||  (size > buffer.GetLength(0)))
			{
				return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			TdrWriteBuf destBuf = new TdrWriteBuf(ref buffer, size); 
			TdrError.ErrorType ret = pack(ref destBuf, cutVer);
			if (ret == TdrError.ErrorType.TDR_NO_ERROR)
			{
				buffer = destBuf.getBeginPtr();
				usedSize = destBuf.getUsedSize();
			}
			return ret;
		}
		/// <summary>
		/// Writes iPlayerID (4), bIntAttrNum (1), that many 4-byte attributes, nEnterBufLen (2) and
		/// that many payload bytes; 2 attributes and a 10-byte payload give 4+1+8+2+10 = 25 bytes.
		/// </summary>
		public TdrError.ErrorType pack(ref TdrWriteBuf destBuf, uint cutVer)
		{
			TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
			
			if ((cutVer == 0) || (cutVer > CURRVERSION))
			{
				cutVer = CURRVERSION;
			}
			if (cutVer < BASEVERSION)
			{
				return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}
			
			
			ret = destBuf.writeInt32(this.iPlayerID);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			ret = destBuf.writeUInt8(this.bIntAttrNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			if ( this.bIntAttrNum > 20 )
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			if ( (null != this.IntAttr) && (this.IntAttr.Length < this.bIntAttrNum))
			{
				return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
			}
			for (int i = 0; i < this.bIntAttrNum; ++i)
			{
				ret = destBuf.writeInt32(this.IntAttr[i]);
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
			}
			
			
			ret = destBuf.writeInt16(this.nEnterBufLen);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			// The length is signed and is checked only after it has been written, so a rejected
			// length leaves everything before it in destBuf.
			if (0 > this.nEnterBufLen)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			
			
			if (this.nEnterBufLen > 256 )
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			if ( (null != this.szEnterBuf) && (this.szEnterBuf.Length < this.nEnterBufLen))
			{
				return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
			}
			// With a zero length no payload bytes are written and szEnterBuf is not read.
			if (this.nEnterBufLen > 0)
			{
				int szEnterBufLen1 = (int)(this.nEnterBufLen);
				byte[] szEnterBuf = new byte[szEnterBufLen1];
				// BlockCopy copies raw bytes, so each sbyte keeps its bit pattern in the byte copy
				// passed to writeBytes. Only the first nEnterBufLen entries are copied, even if
				// the array is longer.
				System.Buffer.BlockCopy(this.szEnterBuf, 0, szEnterBuf,
						0, szEnterBufLen1);
				ret = destBuf.writeBytes(ref szEnterBuf, szEnterBufLen1);
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
			}
			
			return ret;
		}
		
		
		public TdrError.ErrorType unpack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if ( (null == buffer) || (0 == buffer.GetLength(0)) ||  (size > buffer.GetLength(0)))
			{
				return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size); 
			TdrError.ErrorType ret = unpack(ref srcBuf, cutVer);
			usedSize =  srcBuf.getUsedSize();
			return ret;
		}
		public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf, uint cutVer)
		{
			TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
			
			if ((cutVer == 0) || (cutVer > CURRVERSION))
			{
				cutVer = CURRVERSION;
			}
			if (cutVer < BASEVERSION)
			{
				return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}
			
			
			ret = srcBuf.readInt32(ref this.iPlayerID);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			ret = srcBuf.readUInt8(ref this.bIntAttrNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			if (this.bIntAttrNum > 20 )
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			// Replaced by an array sized to the count, the same way unpack handles Attr in the
			// round-finish record.
			this.IntAttr = (int[])(new int[this.bIntAttrNum]);
			for (int i=0; i < this.bIntAttrNum; ++i)
			{
				ret = srcBuf.readInt32(ref this.IntAttr[i]);
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
			}
			
			
			ret = srcBuf.readInt16(ref this.nEnterBufLen);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			// Negative lengths and lengths above 256 are rejected before the payload array is
			// allocated.
			if (0 > this.nEnterBufLen)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			
			if (this.nEnterBufLen > 256 )
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			// Allocated even for length 0, so a successful unpack leaves szEnterBuf non-null with
			// a length equal to nEnterBufLen.
			this.szEnterBuf = (sbyte[])(new sbyte[this.nEnterBufLen]);
			if (this.nEnterBufLen > 0)
			{
				int szEnterBufLen1 = (int)(this.nEnterBufLen);
				byte[] szEnterBuf = new byte[szEnterBufLen1];
				// Read into a byte[] first and then block-copied into the sbyte[] field, which
				// keeps each byte's bit pattern.
				ret = srcBuf.readBytes(ref szEnterBuf, szEnterBufLen1);
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
				System.Buffer.BlockCopy(szEnterBuf, 0, this.szEnterBuf,
						0, szEnterBufLen1);
			}
			
			return ret;
		}
		
		public TdrError.ErrorType load(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
		{
			if ( (null == buffer) || (0 == buffer.GetLength(0)) ||  (size > buffer.GetLength(0)))
			{
				return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
			}
			TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size); 
			TdrError.ErrorType ret = load(ref srcBuf, cutVer);
			usedSize =  srcBuf.getUsedSize();
			return ret;
		}
		
		/// <summary>
		/// Fixed-width image: all 20 attribute slots and all 256 payload bytes are read whatever
		/// the counts say, giving 4+1+20*4+2+256 = 343 bytes, and neither count is validated here.
		/// </summary>
		public TdrError.ErrorType load(ref TdrReadBuf srcBuf, uint cutVer)
		{
			srcBuf.disableEndian();
			TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
			
			if ((cutVer == 0) || (cutVer > CURRVERSION))
			{
				cutVer = CURRVERSION;
			}
			if (cutVer < BASEVERSION)
			{
				return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
			}
			
			
			ret = srcBuf.readInt32(ref this.iPlayerID);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			ret = srcBuf.readUInt8(ref this.bIntAttrNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			if ((null == this.IntAttr) || (this.IntAttr.Length < 20))
			{
				this.IntAttr = (int[])(new int[20]);
			}
			for (int i=0; i < 20; ++i)
			{
				ret = srcBuf.readInt32(ref this.IntAttr[i]);
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
			}
			
			
			ret = srcBuf.readInt16(ref this.nEnterBufLen);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
			
			// An existing payload array with at least 256 entries is reused. The payload is then
			// read one signed byte at a time.
			if ((null == this.szEnterBuf) || (this.szEnterBuf.Length < 256))
			{
				this.szEnterBuf = (sbyte[])(new sbyte[256]);
			}
			for (int i=0; i < 256; ++i)
			{
				ret = srcBuf.readInt8(ref this.szEnterBuf[i]);
				if (ret != TdrError.ErrorType.TDR_NO_ERROR)
				{
					return ret;
				}
			}
			
			return ret;
		}
		
		public TdrError.ErrorType visualize(ref string buffer,int indent, char separator)
		{
			TdrVisualBuf destBuf = new TdrVisualBuf();
			TdrError.ErrorType ret = visualize(ref destBuf, indent, separator);
			buffer = destBuf.getVisualBuf();
			return ret;
		}
		
        /// <summary>
        /// Follows the same pattern as the round-finish visualize, prints the payload as hex bytes,
        /// and range-checks both counts before their arrays are indexed.
        /// </summary>
        public TdrError.ErrorType visualize(ref TdrVisualBuf destBuf, int indent, char separator)
        {
            TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
            ret = TdrBufUtil.printVariable(ref destBuf, indent, separator,
						  "[iPlayerID]", "{0:d}", this.iPlayerID);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			
            ret = TdrBufUtil.printVariable(ref destBuf, indent, separator,
						  "[bIntAttrNum]", "0x{0:x2}", this.bIntAttrNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			if (this.bIntAttrNum > 20)
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			ret = TdrBufUtil.printArray(ref destBuf, indent, separator,
						  "[IntAttr]", this.bIntAttrNum);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			for (int i = 0; i < this.bIntAttrNum; ++i)
			{
				ret = destBuf.sprintf("{0:d}", this.IntAttr[i]);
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
			
            ret = TdrBufUtil.printVariable(ref destBuf, indent, separator,
						  "[nEnterBufLen]", "{0:d}", this.nEnterBufLen);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			if (0 > this.nEnterBufLen)
			{
				return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
			}
			if (this.nEnterBufLen > 256)
			{
				return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
			}
			ret = TdrBufUtil.printArray(ref destBuf, indent, separator,
						  "[szEnterBuf]", this.nEnterBufLen);
			if (ret != TdrError.ErrorType.TDR_NO_ERROR)
			{
				return ret;
			}
			for (int i = 0; i < this.nEnterBufLen; ++i)
			{
				ret = destBuf.sprintf("0x{0:x2}", this.szEnterBuf[i]);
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
            return ret;
        }
		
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
        /// No size information is defined for this record either, so this always returns
        /// TDR_ERR_HAVE_NOT_SET_SIZEINFO.
        /// </summary>
        public TdrError.ErrorType getSizeInfo(TdrReadBuf srcBuf, ref uint sizeInfo)
        {
			return TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
        }
		public static readonly  uint BASEVERSION = 1 ; 
		public static readonly  uint CURRVERSION = 1 ; 
	}
}
