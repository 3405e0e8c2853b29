/*
 * Builds a selection by composing other selecters. The results of every include selecter are
 * concatenated in order, keeping duplicates. Then each exclude selecter's results are subtracted
 * through Remove using _excludeFlags.
 */
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
	public class MaterialSelecterIncludeExclude : MaterialSelecter
	{
		#region Editor
		[SerializeField]
		private MaterialSelecter[] _include;
		[SerializeField]
		private MaterialSelecter[] _exclude;

		[SerializeField]
		[EnumFlags]
		private RemoveFlags _excludeFlags = RemoveFlags.MaterialReferenceRemovesSameMaterialReference | RemoveFlags.MaterialInstanceRemovesMaterialInstance;
		#endregion

		#region TMaterialSelecter
		public override MaterialSelection[] Select()
		{
			if (DotNetHelper.NullOrEmpty(_include))
			{
				// Returns null, not an empty array, when there are no includes; the include loop
				// below tolerates null results from nested selecters.
				return null;
			}

			List< MaterialSelection > finalSelection = new List< MaterialSelection >();

			foreach (MaterialSelecter selecter in _include)
			{
				if (selecter == null)
				{
					continue;
				}

				MaterialSelection[] selection = selecter.Select();
				if (selection != null)
				{
					finalSelection.AddRange(selection);
				}
			}

			foreach (MaterialSelecter selecter in _exclude)
			{
				if (selecter == null)
				{
					continue;
				}

				// Remove ignores a null or empty exclusion result, so an exclude selecter that
				// returns nothing has no effect.
				Remove(finalSelection, selecter.Select(), _excludeFlags);
			}

			return finalSelection.ToArray();
		}
		#endregion
	}
}
