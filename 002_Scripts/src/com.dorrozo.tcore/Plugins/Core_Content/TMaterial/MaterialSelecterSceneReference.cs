/*
 * Produces a selection for each configured renderer-slot reference that reports IsValid. Each
 * selection pairs the reference's current Material with the reference itself.
 */
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TObject.TMaterials;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
	public class MaterialSelecterSceneReference : MaterialSelecter
	{
		#region Editor
		[SerializeField]
		private MaterialAccessBase[] _references;
		#endregion

		#region TMaterialSelecter
		public override MaterialSelection[] Select()
		{
			if (DotNetHelper.NullOrEmpty(_references))
			{
				return new MaterialSelection[0];
			}

			List< MaterialSelection > ret = new List< MaterialSelection >();
			foreach (MaterialAccessBase reference in _references)
			{
				// Invalid references are dropped, so the result can be shorter than _references.
				if (reference.IsValid)
				{
					ret.Add(new MaterialSelection(reference.Material, reference));
				}
			}
			return ret.ToArray();
		}
		#endregion
	}
}
