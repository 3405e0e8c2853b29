/*
 * Bit flags with no zero member; for example, Name | Texts equals 10.
 */
using System;
 using NordaVan.TCoreContent.TUtilities.TLocalisation; 

 namespace NordaVan.TCoreContent.TUtilities.TLocalisation { 
	[Flags]
	public enum LanguageMergeOverwrite {
		ID    = 1 << 0,
		Name  = 1 << 1,
		Icon  = 1 << 2,
		Texts = 1 << 3
	}
 } 
