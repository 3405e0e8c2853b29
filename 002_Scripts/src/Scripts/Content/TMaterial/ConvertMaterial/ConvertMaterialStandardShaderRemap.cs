/*
 * Handles sources whose shader matches an entry in _shadersMatch. The source's standard-shader
 * rendering mode selects one of four remap entries, a material is created from that entry's
 * shader, and the source's properties plus the entry's copy templates are applied. There is no
 * cloning fallback, unlike the pair-based remappers, so an unmatched source converts to null.
 */
using System;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
    public class ConvertMaterialStandardShaderRemap : ConvertMaterial
    {
        /// <summary>
        /// One remap target: the shader to build from and the templates applied after the default
        /// property copy. An entry left without a shader makes its rendering mode convert to null.
        /// </summary>
        [Serializable]
        private struct ShaderConvert
        {
            [SerializeField]
            private Shader _shader;
            public Shader Shader { get { return _shader; } }

            [SerializeField]
            private SOMaterialPropertiesCopy[] _materialCopyTemplates;
            public SOMaterialPropertiesCopy[] MaterialCopyTemplates { get { return _materialCopyTemplates; } }
        }

        [Header("Standard shader variants to match")]
        [SerializeField]
        private MaterialHelper.ShaderMatchMode _matchMode;
        [SerializeField]
        private Shader[] _shadersMatch;

        [Header("Remapping")]
        [SerializeField]
        private ShaderConvert _shaderOpaque;
        [SerializeField]
        private ShaderConvert _shaderCutout;
        [SerializeField]
        private ShaderConvert _shaderFade;
        [SerializeField]
        private ShaderConvert _shaderTransparent;

        protected override Material CreateMaterial(Material source)
        {
            var shaderRemap = GetShaderRemap(source);
            if (shaderRemap == null || shaderRemap.Value.Shader == null) return null;

            Material material = MaterialHelper.Instantiate(shaderRemap.Value.Shader);
            CopyMaterialProperties(source, material, shaderRemap.Value.MaterialCopyTemplates);

            return material;
        }

        /// <summary>
        /// Returns null for a null material, an empty match list, a shader no entry accepts, or a
        /// rendering mode outside the four cases. For example, a matched source in Cutout mode
        /// returns _shaderCutout.
        /// </summary>
        private ShaderConvert? GetShaderRemap(Material material)
        {
            if (material == null || DotNetHelper.NullOrEmpty(_shadersMatch)) return null;
            if (!Array.Exists(_shadersMatch, x => MaterialHelper.MatchShader(x, material.shader, _matchMode))) return null;

            var renderMode = MaterialHelper.GetStandardShaderRenderingMode(material);
            switch (renderMode)
            {
                case MaterialHelper.ERenderingMode.Opaque:
                    return _shaderOpaque;
                case MaterialHelper.ERenderingMode.Cutout:
                    return _shaderCutout;
                case MaterialHelper.ERenderingMode.Fade:
                    return _shaderFade;
                case MaterialHelper.ERenderingMode.Transparent:
                    return _shaderTransparent;
            }

            return null;
        }
    }
}
