/*
 * Turns source materials into converted materials and reports each result through serialized
 * UnityEvents. Subclasses supply CreateMaterial, and GetExistingOrCreateMaterial either builds a
 * new material or reuses the one stored in _materialInstanceMap for the same source.
 * Single-material calls fire MaterialConverted once per call. The batch overload sends every
 * non-null entry through the virtual single overload, clears the instance map with FreeResources,
 * and then fires MaterialsConverted once with all results. Reuse therefore lasts across single
 * calls until a batch finishes or FreeResources runs.
 */
using System.Collections.Generic;
using UnityEngine;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using UnityEngine.Events;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
    public abstract class ConvertMaterial : MonoBehaviour
    {
        [SerializeField]
        [ReorderableEvent]
        protected MaterialMaterialArgumentEvent _materialConverted = new MaterialMaterialArgumentEvent();
        public MaterialMaterialArgumentEvent MaterialConverted { get { return _materialConverted; } }

        [SerializeField]
        [ReorderableEvent]
        protected ConvertMaterialResultArrayArgumentEvent _materialsConverted = new ConvertMaterialResultArrayArgumentEvent();
        public ConvertMaterialResultArrayArgumentEvent MaterialsConverted { get { return _materialsConverted; } }

        /// <summary>
        /// Maps each source to its converted material when reuseExisting is true. It is created
        /// lazily and dropped by FreeResources, so it holds only entries made since the last
        /// release.
        /// </summary>
        protected Dictionary<Material, Material> _materialInstanceMap;

        /// <summary>
        /// Always asks for reuse, so two calls with the same source return the same instance while
        /// the map lives. A null source returns null without raising the event.
        /// </summary>
        public Material Convert(Material material)
        {
            if (material == null) return null;

            Material materialConverted = null;
            Convert(material, out materialConverted, true);
            return materialConverted;
        }

        /// <summary>
        /// The event is raised even when the subclass produces null, so listeners can receive a
        /// null converted material; in that case the method returns false.
        /// </summary>
        public virtual bool Convert(Material material, out Material materialConverted, bool reuseExisting = false)
        {
            if (material == null)
            {
                materialConverted = null;
                return false;
            }

            materialConverted = GetExistingOrCreateMaterial(material, reuseExisting);
            OnMaterialConverted(material, materialConverted);

            return materialConverted != null;
        }

        /// <summary>
        /// Builds one result per input, in input order, nulls included. With reuse, input [A, A,
        /// null] converts A once, takes the second A from the per-call cache, and ends with (null,
        /// null). The cache also stores null conversions, so a failed source is not retried within
        /// the batch.
        /// </summary>
        public virtual ConvertMaterialResult[] Convert(IEnumerable<Material> materials, bool reuseExisting = true)
        {
            List<ConvertMaterialResult> result = new List<ConvertMaterialResult>();
            Dictionary<Material, Material> cache = new Dictionary<Material, Material>();

            Material materialConverted = null;
            foreach (var material in materials)
            {
                if (material != null)
                {
                    if (reuseExisting)
                    {
                        if (!cache.TryGetValue(material, out materialConverted))
                        {
                            Convert(material, out materialConverted, reuseExisting);
                            cache.Add(material, materialConverted);
                        }
                    }
                    else
                    {
                        // Without reuse, each occurrence, duplicates included, gets its own
                        // conversion and its own MaterialConverted event.
                        Convert(material, out materialConverted, reuseExisting);
                    }
                }
                else
                {
                    materialConverted = null;
                }

                result.Add(new ConvertMaterialResult(material, materialConverted));
            }

            // Releasing the map here means a later call with the same source creates a fresh
            // material instead of returning one from this batch.
            FreeResources();

            ConvertMaterialResult[] resultArray = result.ToArray();

            OnMaterialsConverted(resultArray);

            return resultArray;
        }

        protected abstract Material CreateMaterial(Material source);
        protected virtual Material GetExistingOrCreateMaterial(Material source, bool reuseExisting)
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
                    materialConversion = CreateMaterial(source);
                    _materialInstanceMap.Add(source, materialConversion);
                    NameMaterial(materialConversion);
                }
            }
            else
            {
                materialConversion = CreateMaterial(source);
                NameMaterial(materialConversion);
            }
            return materialConversion;
        }

        public virtual void FreeResources()
        {
            if (_materialInstanceMap != null)
            {
                _materialInstanceMap = null;
            }
        }

        /// <summary>
        /// Copies all properties first unless copyDefault is false. Then each template whose Match
        /// accepts this source and target is applied in array order, so a later template can
        /// overwrite an earlier one.
        /// </summary>
        protected void CopyMaterialProperties(Material source, Material target, SOMaterialPropertiesCopy[] materialCopyTemplates, bool copyDefault = true)
        {
            if (source == null || target == null) return;

            // copy all properties
            if (copyDefault)
            {
                target.CopyPropertiesFromMaterial(source);
            }

            if (!DotNetHelper.NullOrEmpty(materialCopyTemplates))
            {
                foreach (var mc in materialCopyTemplates)
                {
                    if (mc != null && mc.Match(source, target))
                    {
                        mc.CopyMaterialProperties(source, target);
                    }
                }
            }
        }

        protected void OnMaterialConverted(Material material, Material materialConverted)
        {
            if (_materialConverted != null)
            {
                _materialConverted.Invoke(material, materialConverted);
            }
        }

        protected void OnMaterialsConverted(ConvertMaterialResult[] result)
        {
            if (_materialsConverted != null)
            {
                _materialsConverted.Invoke(result);
            }
        }

        protected void NameMaterial(Material material)
        {
        }
    }
}
