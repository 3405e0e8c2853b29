/*
 * Bit flags for five pointer ids; pointers 0 and 2 together give 5.
 */
using System;
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	[Flags]
	public enum EPointerID {
		PointerIDNone = 0,
		PointerID0    = 1 << 0,
		PointerID1    = 1 << 1,
		PointerID2    = 1 << 2,
		PointerID3    = 1 << 3,
		PointerID4    = 1 << 4
	}
 } 
