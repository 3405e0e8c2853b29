/*
 * Pointer-drag handler delegate; Object is System.Object, since only System is imported.
 */
using System;
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	public delegate void PointerDragEvent (Object sender, PointerDragEventArgs e);
 } 
