/*
 * Declares two interfaces, one to pack an object into a byte buffer and one to unpack it, each
 * returning a TdrError.ErrorType.
 */
using System;

#pragma warning disable 0219
#pragma warning disable 0169
#pragma warning disable 0628
#pragma warning disable 0168
#pragma warning disable 0067
#pragma warning disable 0414
#pragma warning disable 0612


namespace tsf4g_tdr_csharp
{
	public interface IPackable
	{
		/// <summary>
		/// Buffer and usedSize are passed by reference, so the call can hand back changes to both.
		/// </summary>
		TdrError.ErrorType pack(ref byte[] buffer, Int32 size, ref Int32 usedSize, uint cutVer);
       
	}


	public interface IUnpackable
	{		
		TdrError.ErrorType unpack(ref byte[] buffer, Int32 size, ref Int32 usedSize, uint cutVer);

	}

    
}


#pragma warning restore 0219
#pragma warning restore 0169
#pragma warning restore 0628
#pragma warning restore 0168
#pragma warning restore 0067
#pragma warning restore 0414
#pragma warning restore 0612
