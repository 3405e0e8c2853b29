/*
 * Pairs a material with a MaterialAccessBase reference. The visibility setters use the reference's
 * renderer and material slot, and the stored material is the one assigned back. ToString joins
 * both for logging.
 */
using NordaVan.TCore.TObject.TMaterials;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
    public class MaterialSelection
    {
        public UnityEngine.Material Material { get; set; }
        public MaterialAccessBase Reference { get; set; }
        public MaterialSelection(UnityEngine.Material material, MaterialAccessBase reference)
        {
            Material = material;
            Reference = reference;
        }
        public override string ToString()
        {
            return "Material: " + Material + " Reference: " + Reference;
        }
    }
}
