/*
 * Key handler delegate; System.Object is spelled out, as UnityEngine is imported.
 */
using System;
 using UnityEngine; 
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	public delegate void KeyEvent (System.Object sender, KeyEventArgs e);
 } 
