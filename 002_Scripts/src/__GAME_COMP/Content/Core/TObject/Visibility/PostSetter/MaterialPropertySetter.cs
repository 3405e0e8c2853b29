/*
 * Post setters run after the main alpha setter of a material visibility item. A setup component
 * uses its match component to decide whether it applies to a given material, and if so it supplies
 * a MaterialPropertySetterFloat. The match components either accept any material or test the
 * material's shader. The render order setter moves a material between two render queues depending
 * on whether it is fully visible.
 */
#region Using

using System.Collections.Generic;
using NordaVan.TCoreContent.TObject.TMaterial;
using UnityEngine;

#endregion

namespace NordaVan.TCoreContent.TObject.Visibility.PostSetter
{
    #region Public Abstract

    public abstract class MaterialPropertySetterFloat
    {
        public abstract void Set(Material material, List<MaterialSelection> references, float value);
    }

    public abstract class MaterialPropertySetterFloatSetup : MonoBehaviour
    {
        #region Serialized

        [SerializeField]
        protected MaterialPropertySetterFloatSetupMatch _match;

        #endregion

        #region Public

        public abstract MaterialPropertySetterFloat GetSetter();

        /// <summary>
        /// Without a match component the setup never applies.
        /// </summary>
        public bool Match(Material material, IEnumerable<MaterialSelection> references, MaterialFloatSetter setter)
        {
            if (_match == null)
            {
                return false;
            }
            return _match.Match(material, references, setter);
        }

        #endregion
    }

    public abstract class MaterialPropertySetterFloatSetupMatch : MonoBehaviour
    {
        public abstract bool Match(Material material, IEnumerable<MaterialSelection> references, MaterialFloatSetter setter);
    }

    #endregion

    #region Match

    public class MaterialPropertySetterFloatSetupMatchAny : MaterialPropertySetterFloatSetupMatch
    {
        public override bool Match(Material material, IEnumerable<MaterialSelection> references, MaterialFloatSetter setter)
        {
            return true;
        }
    }

    public class MaterialPropertySetterFloatSetupMatchByShader : MaterialPropertySetterFloatSetupMatch
    {
        #region Serialized

        [SerializeField]
        private TCore.TUtilities.TStatic.MaterialHelper.ShaderMatchMode _matchMode;
        [SerializeField]
        private Shader _shader;

        #endregion

        public override bool Match(Material material, IEnumerable<MaterialSelection> references, MaterialFloatSetter setter)
        {
            if (material == null)
            {
                return false;
            }
            // How shaders are compared depends on _matchMode, which MaterialHelper.MatchShader
            // interprets.
            return TCore.TUtilities.TStatic.MaterialHelper.MatchShader(material.shader, _shader, _matchMode);
        }
    }

    #endregion

    #region specific setter

    /// <summary>
    /// The render queue numbers are given at construction and can be changed later through the
    /// properties.
    /// </summary>
    public class MaterialPropertySetterFloatRenderOrder : MaterialPropertySetterFloat
    {
        public int RenderQueueOpaque { get; set; }
        public int RenderQueueTransparent { get; set; }

        public MaterialPropertySetterFloatRenderOrder(int renderQueueOpaque, int renderQueueTransparent)
        {
            RenderQueueOpaque = renderQueueOpaque;
            RenderQueueTransparent = renderQueueTransparent;
        }
        /// <summary>
        /// The queue switches at exactly 1: a value of 0.99 selects RenderQueueTransparent and 1
        /// selects RenderQueueOpaque. The value arrives already scaled by the material's original
        /// alpha, so a material whose original alpha is below 1 stays in the transparent queue.
        /// </summary>
        public override void Set(Material material, List<MaterialSelection> references, float value)
        {
            if(material == null)
            {
                return;
            }
            material.renderQueue = value < 1 ? RenderQueueTransparent : RenderQueueOpaque;
        }
    }

    #endregion
}
