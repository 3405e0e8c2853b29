/*
 * Byte-sized bit flags that can be combined; for example, Shift | Ctrl equals 5.
 */
using System;
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	[Flags]
	public enum EKeyModifier : Byte {
		KeyNone  = 0,
		KeyShift = 1 << 0,
		KeyAlt   = 1 << 1,
		KeyCtrl  = 1 << 2
	}
 } 
