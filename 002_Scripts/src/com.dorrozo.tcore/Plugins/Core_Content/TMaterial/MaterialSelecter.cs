/*
 * Abstract base for components that each produce an array of MaterialSelection entries, with
 * static helpers that merge such lists or subtract from them. Subclasses decide where entries come
 * from by implementing Select. Add appends in place. Remove deletes entries from the given list in
 * place, and the flag bits decide which entries go. An entry with a Reference is a renderer slot
 * and an entry without one is a bare material, and each kind uses its own set of flags.
 */
using System;
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TObject.TMaterials;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
	public abstract class MaterialSelecter : MonoBehaviour
	{
		#region Member classes
		/// <summary>
		/// Bits combine freely. The first three apply only when the entry being removed has a
		/// Reference; the last two apply only when it has none.
		/// </summary>
		[Flags]
		public enum RemoveFlags
		{
			MaterialReferenceRemovesSameMaterialReference = (1 << 0),
			MaterialReferenceRemovesSimilarMaterialReferences = (1 << 1),
			MaterialReferenceRemovesMaterialInstances = (1 << 2),
			MaterialInstanceRemovesMaterialInstance = (1 << 3),
			MaterialInstanceRemovesMaterialReferences = (1 << 4)
		}
		#endregion

		public abstract MaterialSelection[] Select();

		public static void Add(List< MaterialSelection > selection, ICollection< MaterialSelection > values)
		{
			// A null or empty values collection leaves selection unchanged; selection itself is
			// not checked.
			if (DotNetHelper.NullOrEmptyGeneric(values))
			{
				return;
			}

			selection.AddRange(values);
		}

		public static void Remove(List< MaterialSelection > selection, ICollection< MaterialSelection > values, RemoveFlags flags)
		{
			if (DotNetHelper.NullOrEmptyGeneric(values))
			{
				return;
			}

			foreach (MaterialSelection selectionRemove in values)
			{
				// Entries carrying neither a material nor a reference have nothing to match on, so
				// they are skipped.
				if (selectionRemove == null ||
					(selectionRemove.Material == null && selectionRemove.Reference == null))
				{
					continue;
				}

				if (selectionRemove.Reference != null)
				{
					// Remove Same Material Reference
					if ((flags & RemoveFlags.MaterialReferenceRemovesSameMaterialReference) != 0)
					{
						// Matches the exact slot: the same renderer and the same material index.
						selection.RemoveAll((x) =>
						{
							return x.Reference != null &&
								x.Reference.Renderer == selectionRemove.Reference.Renderer &&
								x.Reference.MaterialIndex == selectionRemove.Reference.MaterialIndex;
						});
					}

					// Remove All Similar Material References
					if ((flags & RemoveFlags.MaterialReferenceRemovesSimilarMaterialReferences) != 0)
					{
						// Matches by Material rather than by slot, so every renderer slot holding
						// that material goes, whatever its renderer.
						selection.RemoveAll((x) =>
						{
							return x.Reference != null && x.Material == selectionRemove.Material;
						});
					}

					// Remove All Material Instances
					if ((flags & RemoveFlags.MaterialReferenceRemovesMaterialInstances) != 0)
					{
						selection.RemoveAll((x) =>
						{
							return x.Reference == null && x.Material == selectionRemove.Material;
						});
					}
				}
				else
				{
					// Remove All Material Instances
					if ((flags & RemoveFlags.MaterialInstanceRemovesMaterialInstance) != 0)
					{
						selection.RemoveAll((x) =>
						{
							return x.Reference == null && x.Material == selectionRemove.Material;
						});
					}

					// A bare material removes every renderer-slot entry that holds the same
					// material.
					if ((flags & RemoveFlags.MaterialInstanceRemovesMaterialReferences) != 0)
					{
						selection.RemoveAll((x) =>
						{
							return x.Reference != null && x.Material == selectionRemove.Material;
						});
					}
				}
			}
		}
	}
}
