/*
 * Picks a replacement material for each source from a serialized list of pairs, then copies the
 * source's properties onto a new instance of that replacement.
 */
using System;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
    public class ConvertMaterialMaterialRemap : ConvertMaterial
    {
        [Serializable]
        public class PairMaterialMaterial : Pair<Material, Material>
        {
        }

        [SerializeField]
        private PairMaterialMaterial[] _materialRemap;
        [SerializeField]
        private SOMaterialPropertiesCopy[] _materialCopyTemplates;

        protected override Material CreateMaterial(Material source)
        {
            Material material = null;
            if (!DotNetHelper.NullOrEmpty(_materialRemap))
            {
                // Only the first pair whose key is this exact source counts. An unlisted source,
                // or one mapped to null, converts to null, so Convert reports false. With an empty
                // list, every source is cloned instead.
                var pair = Array.Find<PairMaterialMaterial>(_materialRemap, x => x.Key == source);
                if (pair == null || pair.Value == null)
                {
                    // WARN: null is ok for refenerce instance
                    return null;
                }
                material = MaterialHelper.Instantiate(pair.Value);
            }
            else
            {
                material = MaterialHelper.Instantiate(source);
            }

            CopyMaterialProperties(source, material, _materialCopyTemplates);

            return material;
        }
    }
}
