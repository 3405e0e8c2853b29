/*
 * Button handler delegate; Object is System.Object, since UnityEngine is not imported here.
 */
using System;
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	public delegate void ButtonEvent (Object sender, ButtonEventArgs e);
 } 
