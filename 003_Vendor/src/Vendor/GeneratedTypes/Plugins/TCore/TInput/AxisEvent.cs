/*
 * Axis handler delegate; System.Object is spelled out because UnityEngine.Object is also in scope.
 */
using System;
 using UnityEngine; 
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	public delegate void AxisEvent (System.Object sender, AxisEventArgs e);
 } 
