using System;
 using NordaVan.TCore.TFileIO.Json; 

 namespace NordaVan.TCore.TFileIO.Json { 
	[Flags]
	public enum JsonSerializeFlags {
		PrettyPrint = 1
	}
 } 
