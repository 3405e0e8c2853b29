 /*
  * Contract to copy or move a component onto a target GameObject, returning a MonoBehaviour.
  */
 using UnityEngine; 
 using NordaVan.TCore.TUtilities; 

 namespace NordaVan.TCore.TUtilities { 
	public interface IMigrateableComponent {
		MonoBehaviour CopyTo(GameObject target);
		MonoBehaviour MoveTo(GameObject target);
	}
 } 
