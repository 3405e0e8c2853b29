/*
 * Serializable predicate assets that decide whether a material qualifies, used by property-copy
 * templates for their source and target checks. Each of the four variants rejects null. One
 * accepts any material and one only the exact configured material. One needs the material's shader
 * to pass MatchShader against the configured shader under the chosen mode, and one also needs an
 * equal standard-shader rendering mode.
 */
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
    public abstract class SOMaterialMatch : ScriptableObject
    {
        public abstract bool Match(Material material);
    }

    public class SOMaterialMatchAny : SOMaterialMatch
    {
        public override bool Match(Material material)
        {
            return material != null;
        }
    }

    public class SOMaterialMatchMaterial : SOMaterialMatch
    {
        [SerializeField]
        private Material _material;

        public override bool Match(Material material)
        {
            if (material == null) return false;
            return material == _material;
        }
    }

    public class SOMaterialMatchShader : SOMaterialMatch
    {
        [SerializeField]
        private TCore.TUtilities.TStatic.MaterialHelper.ShaderMatchMode _matchMode;
        [SerializeField]
        private Shader _shader;

        public override bool Match(Material material)
        {
            if (material == null) return false;
            return TCore.TUtilities.TStatic.MaterialHelper.MatchShader(material.shader, _shader, _matchMode);
        }
    }

    public class SOMaterialMatchStandardShader : SOMaterialMatch
    {
        [SerializeField]
        private TCore.TUtilities.TStatic.MaterialHelper.ShaderMatchMode _matchMode;
        [SerializeField]
        private Shader _shaders;
        [SerializeField]
        private TCore.TUtilities.TStatic.MaterialHelper.ERenderingMode _mode;

        /// <summary>
        /// Both conditions must hold: a material with a matching shader but in Fade mode is
        /// rejected when _mode is Opaque.
        /// </summary>
        public override bool Match(Material material)
        {
            if (material == null) return false;

            return TCore.TUtilities.TStatic.MaterialHelper.MatchShader(material.shader, _shaders, _matchMode)
                && TCore.TUtilities.TStatic.MaterialHelper.GetStandardShaderRenderingMode(material) == _mode;
        }
    }
}
