 /*
  * Field marker deriving from Unity's PropertyAttribute; it carries no data or settings.
  */
 using UnityEngine; 

 namespace NordaVan.TCore.TEditor.TUtility.TPropertyAttribute { 
	public class EnumFlagsAttribute : PropertyAttribute { 
		public EnumFlagsAttribute() {
		}
	} 
 } 
