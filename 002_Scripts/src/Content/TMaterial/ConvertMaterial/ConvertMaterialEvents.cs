/*
 * Declares the serializable UnityEvent types that ConvertMaterial raises, plus the record that
 * pairs an original material with its conversion. Batch conversions pass one record per input, and
 * either field may be null.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
    [System.Serializable]
    public class MaterialMaterialArgumentEvent : UnityEvent<Material, Material> { }

    [System.Serializable]
    public class ConvertMaterialResultArrayArgumentEvent : UnityEvent<ConvertMaterialResult[]> { }

    [System.Serializable]
    public class ConvertMaterialResult
    {
        public Material MaterialOriginal { get; set; }
        public Material MaterialConverted { get; set; }

        public ConvertMaterialResult(Material materialOriginal, Material materialConverted)
        {
            MaterialOriginal = materialOriginal;
            MaterialConverted = materialConverted;
        }
    }
}
