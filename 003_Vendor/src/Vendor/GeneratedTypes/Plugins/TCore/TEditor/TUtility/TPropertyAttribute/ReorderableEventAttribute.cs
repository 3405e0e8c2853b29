/*
 * Field-only PropertyAttribute marker with no data; its usage sets Inherited to true.
 */
using System;
 using UnityEngine; 

 namespace NordaVan.TCore.TEditor.TUtility.TPropertyAttribute { 
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class ReorderableEventAttribute : PropertyAttribute {
		public ReorderableEventAttribute() {}
	}
 } 
