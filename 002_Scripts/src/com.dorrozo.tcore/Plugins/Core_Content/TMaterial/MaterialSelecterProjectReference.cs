/*
 * Turns a list of material assets into selections with no renderer reference, one per array
 * element, in the same order.
 */
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
	public class MaterialSelecterProjectReference : MaterialSelecter
	{
		#region Editor
		[SerializeField]
		private Material[] _materials;
		#endregion

		#region TMaterialSelecter
		public override MaterialSelection[] Select()
		{
			if (DotNetHelper.NullOrEmpty(_materials))
			{
				return new MaterialSelection[0];
			}

			MaterialSelection[] ret = new MaterialSelection[_materials.Length];
			for (int i = 0; i < _materials.Length; i++)
			{
				// Null elements pass through as entries with neither material nor reference. When
				// used as exclusions, Remove skips such entries.
				ret[i] = new MaterialSelection(_materials[i], null);
			}
			return ret;
		}
		#endregion
	}
}
