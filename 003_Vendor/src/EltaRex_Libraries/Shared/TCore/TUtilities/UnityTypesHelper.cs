/*
 * Returns the lowest layer index whose bit is set in a LayerMask, checking bits 0 through 31.
 */
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public class UnityTypesHelper
    {
        public static int GetFirstLayerFromLayerMask(LayerMask mask)
        {
            for (int layer = 0; layer < 32; layer++)
            {
                if ((mask.value & (1 << layer)) != 0)
                {
                    return layer;
                }
            }

            // An empty mask also returns 0, the same as a mask holding only layer 0.
            return 0;
        }
    }
}
