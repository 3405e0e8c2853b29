/*
 * Pointer-up handler delegate; Object is System.Object, since only System is imported.
 */
using System;
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	public delegate void PointerUpEvent (Object sender, PointerUpEventArgs e);
 } 
