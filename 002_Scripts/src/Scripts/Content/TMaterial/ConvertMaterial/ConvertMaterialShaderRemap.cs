/*
 * Chooses a target shader by testing the source's shader against each pair key with MatchShader
 * under the serialized match mode. It creates a material from the first matching pair's shader
 * through MaterialHelper and copies the source's properties onto it.
 */
using System;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
    public class ConvertMaterialShaderRemap : ConvertMaterial
    {
        [Serializable]
        public class PairShaderShader : Pair<Shader, Shader>
        {
        }

        [SerializeField]
        private MaterialHelper.ShaderMatchMode _matchMode;
        [SerializeField]
        private PairShaderShader[] _shaderRemap;
        [SerializeField]
        private SOMaterialPropertiesCopy[] _materialCopyTemplates;

        protected override Material CreateMaterial(Material source)
        {
            Material material = null;
            if (!DotNetHelper.NullOrEmpty(_shaderRemap))
            {
                var pair = Array.Find<PairShaderShader>(_shaderRemap, x => MaterialHelper.MatchShader(x.Key, source.shader, _matchMode));
                // A source whose shader matches no pair, or whose pair has no target shader,
                // converts to null. An empty pair list clones the source instead.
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
