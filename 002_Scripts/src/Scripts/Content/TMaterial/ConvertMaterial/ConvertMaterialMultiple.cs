/*
 * Chains other converters: each source is offered to the templates in order, and the first one
 * that returns true supplies the result. The override never reaches this class's own
 * CreateMaterial. Per-material events and reuse maps belong to the templates, so FreeResources
 * here does not clear theirs. An empty list logs a warning and yields false.
 */
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
    public class ConvertMaterialMultiple : ConvertMaterial
    {
        [SerializeField]
        private ConvertMaterial[] _convertMaterialTemplates;

        public override bool Convert(Material material, out Material materialConverted, bool reuseExisting = false)
        {
            materialConverted = null;
            if (material == null) return false;

            if (DotNetHelper.NullOrEmpty(_convertMaterialTemplates))
            {
                Debug.LogWarning("[ConvertMaterialMultiple.Convert] No material convert templates.", this);
            }
            foreach (var convert in _convertMaterialTemplates)
            {
                if (convert.Convert(material, out materialConverted, reuseExisting))
                {
                    return true;
                }
            }
            
            return false;
        }

        protected override Material CreateMaterial(Material source)
        {
            return null;
        }
    }
}
