 /*
  * Another data-free PropertyAttribute marker, set apart from EnumFlagsAttribute only by its type.
  */
 using UnityEngine; 

 namespace NordaVan.TCore.TEditor.TUtility.TPropertyAttribute { 
	public class EnumFlagsZeroAttribute : PropertyAttribute { 
		public EnumFlagsZeroAttribute() {
		}
	} 
 } 
