using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
    /// <summary>
    /// Clones every non-null source; reuse comes only from the base map.
    /// </summary>
    public class ConvertMaterialSimple : ConvertMaterial
    {
        protected override Material CreateMaterial(Material source)
        {
            if (source == null) return null;
            return TCore.TUtilities.TStatic.MaterialHelper.Instantiate(source);
        }
    }
}
