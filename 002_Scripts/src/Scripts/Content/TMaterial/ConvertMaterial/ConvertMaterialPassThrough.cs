/*
 * When reuse is requested, hands back the source material itself, without copying it or recording
 * it in the map. Otherwise it returns a new instance of the source.
 */
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
    public class ConvertMaterialPassThrough : ConvertMaterial
    {
        protected override Material GetExistingOrCreateMaterial(Material source, bool reuseExisting)
        {
            if (!reuseExisting)
            {
                return CreateMaterial(source);
            }
            return source;
        }

        protected override Material CreateMaterial(Material source)
        {
            if (source == null) return null;

            return MaterialHelper.Instantiate(source);
        }
    }
}
