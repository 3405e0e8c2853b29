/*
 * Field-only PropertyAttribute carrying a help text and a colour choice, which is LightGreen
 * unless one is given. Both are readonly fields set once in the constructor, and the nested enum
 * lists the colour choices.
 */
using System;
 using UnityEngine; 

 namespace NordaVan.TCore.TEditor.TUtility.TPropertyAttribute { 
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class HelpAttribute : PropertyAttribute {
		public readonly string _sText;
		public readonly EHelpAttributeColor _color;

		public HelpAttribute(string text, EHelpAttributeColor color = EHelpAttributeColor.LightGreen) {
			this._sText = text;
			this._color = color;
		}
		
		public enum EHelpAttributeColor {
			Default,
			White,
			Grey,
			Black,
			Red,
			LightRed,
			Green,
			LightGreen,
			Blue,
			LightBlue,
			Yellow
		}
	}
 } 
