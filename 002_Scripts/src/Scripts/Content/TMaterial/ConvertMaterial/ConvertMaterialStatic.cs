/*
 * Turns every source into an instance of one serialized material. With reuse and
 * _copyMaterialProperties off, all sources share one lazily created instance, so A and B convert
 * to the same material. With copying on, each distinct source gets its own instance carrying its
 * properties and matching templates. Without reuse, every call creates a new instance.
 */
using System.Collections.Generic;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
    public class ConvertMaterialStatic : ConvertMaterial
    {
        [SerializeField]
        private Material _materialStatic;
        [SerializeField]
        private bool _copyMaterialProperties;
        [SerializeField]
        private SOMaterialPropertiesCopy[] _materialCopyTemplates;

        private Material _materialStaticInstance;
        private Dictionary<Material, Material> _materialStaticInstanceMap;

        protected override Material GetExistingOrCreateMaterial(Material source, bool reuseExisting)
        {
            Material materialConversion = null;
            if (reuseExisting)
            {
                if (_materialInstanceMap == null)
                {
                    _materialInstanceMap = new Dictionary<Material, Material>();
                }
                if (!_materialInstanceMap.TryGetValue(source, out materialConversion))
                {
                    // The choice is recorded per source, so later reuse requests for that source
                    // return the same material without choosing again.
                    materialConversion = _copyMaterialProperties ? CreateMaterial(source) : GetSharedStaticInstance();
                    _materialInstanceMap.Add(source, materialConversion);
                }
            }
            else
            {
                materialConversion = CreateMaterial(source);
            }
            return materialConversion;
        }

        /// <summary>
        /// The shared instance lives outside the instance map, so FreeResources does not drop it.
        /// Unity's null check also recreates it if it was destroyed.
        /// </summary>
        private Material GetSharedStaticInstance()
        {
            if (_materialStaticInstance == null)
            {
                _materialStaticInstance = MaterialHelper.Instantiate(_materialStatic);
                NameMaterial(_materialStaticInstance);
            }
            return _materialStaticInstance;
        }
        
        protected override Material CreateMaterial(Material source)
        {
            if (source == null) return null;

            Material material = MaterialHelper.Instantiate(_materialStatic);
            if (_copyMaterialProperties)
            {
                CopyMaterialProperties(source, material, _materialCopyTemplates);
            }

            NameMaterial(material);

            return material;
        }
    }
}
