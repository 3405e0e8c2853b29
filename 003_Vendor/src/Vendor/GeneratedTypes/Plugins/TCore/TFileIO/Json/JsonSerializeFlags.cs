/*
 * Bit flags for JSON output, where None is 0 and PrettyPrint is the only bit.
 */
using System;
 using NordaVan.TCore.TFileIO.Json; 

 namespace NordaVan.TCore.TFileIO.Json { 
	[Flags]
	public enum JsonSerializeFlags {
		None        = 0,
		PrettyPrint = 1
	}
 } 
