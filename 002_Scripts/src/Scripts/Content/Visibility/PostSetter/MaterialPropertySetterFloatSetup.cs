/*
 * Setup objects that each lazily build and cache one setter, plus the setters, which react to a
 * single float value. One setter switches a material between two rendering modes, one toggles the
 * GameObjects of referenced renderers, and one swaps referenced material slots between the given
 * material and each selection's stored one. The thresholds differ: at 0.5 the render-type setter
 * picks transparent, the active setter activates, and the swap setter assigns the given material.
 */
using System.Collections.Generic;
using NordaVan.TCore.TObject.TMaterials;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TObject.TMaterial;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.Visibility.PostSetter
{
    /// <summary>
    /// Builds one setter from the two serialized offsets on the first GetSetter call and caches it.
    /// Later changes to the offsets do not reach the cached setter.
    /// </summary>
    public class MaterialPropertySetterFloatSetupRenderOrder : MaterialPropertySetterFloatSetup
    {
        [SerializeField]
        private int _renderQueueOffsetOpaque;
        [SerializeField]
        private int _renderQueueOffsetTransparent;
        
        private MaterialPropertySetterFloatRenderOrder _materialPropertySetter;

        public override MaterialPropertySetterFloat GetSetter()
        {
            if (_materialPropertySetter == null)
            {
                _materialPropertySetter = new MaterialPropertySetterFloatRenderOrder(_renderQueueOffsetOpaque, _renderQueueOffsetTransparent);
            }
            return _materialPropertySetter;
        }
    }

    /// <summary>
    /// Holds two rendering modes and two queue offsets and picks one pair per call. The offsets are
    /// kept in the RenderQueue properties and passed to SetRenderMode as its third argument.
    /// </summary>
    public class MaterialPropertySetterFloatRenderType : MaterialPropertySetterFloat
    {
        public int RenderQueueOpaque { get; set; }
        public int RenderQueueTransparent { get; set; }

        private MaterialHelper.ERenderingMode RenderTypeOpaque;
        private MaterialHelper.ERenderingMode RenderTypeTransparent;
        
        public MaterialPropertySetterFloatRenderType(MaterialHelper.ERenderingMode renderTypeOpaque, MaterialHelper.ERenderingMode renderTypeTransparent, int queueOffsetOpaque, int queueOffsetTransparent)
        {
            RenderTypeOpaque = renderTypeOpaque;
            RenderTypeTransparent = renderTypeTransparent;

            RenderQueueOpaque = queueOffsetOpaque;
            RenderQueueTransparent = queueOffsetTransparent;
        }

        public override void Set(Material material, List<MaterialSelection> references, float value)
        {
            if (material == null) return;
            // Values below 1 pick the transparent pair and values of 1 or more the opaque pair:
            // 0.99 gives RenderTypeTransparent and 1.0 gives RenderTypeOpaque. The references list
            // is not used.
            if (value < 1)
            {
                // transparent
                MaterialHelper.SetRenderMode(material, RenderTypeTransparent, RenderQueueTransparent);
            }
            else
            {
                // opaque
                MaterialHelper.SetRenderMode(material, RenderTypeOpaque, RenderQueueOpaque);
            }
        }
    }

    /// <summary>
    /// Same caching as the render-order setup: the four serialized values are read once, when the
    /// setter is first created.
    /// </summary>
    public class MaterialPropertySetterFloatSetupRenderTYype : MaterialPropertySetterFloatSetup
    {
        [SerializeField]
        private MaterialHelper.ERenderingMode _renderTypeOpaque;
        [SerializeField]
        private MaterialHelper.ERenderingMode _renderTypeTransparent;
        [SerializeField]
        private int _renderQueueOffsetOpaque;
        [SerializeField]
        private int _renderQueueOffsetTransparent;
        private MaterialPropertySetterFloatRenderType _materialPropertySetter;

        public override MaterialPropertySetterFloat GetSetter()
        {
            if (_materialPropertySetter == null)
            {
                _materialPropertySetter = new MaterialPropertySetterFloatRenderType(_renderTypeOpaque, _renderTypeTransparent, _renderQueueOffsetOpaque, _renderQueueOffsetTransparent);
            }
            return _materialPropertySetter;
        }
    }

    public class MaterialPropertySetterFloatSetActiveGameObject : MaterialPropertySetterFloat
    {
        /// <summary>
        /// The material argument is not used. A value above 0 activates the GameObject of each
        /// referenced renderer, and 0 or below deactivates it.
        /// </summary>
        public override void Set(Material material, List<MaterialSelection> references, float value)
        {
            if (DotNetHelper.NullOrEmptyGeneric<MaterialSelection>(references)) return;

            bool setActive = value > 0;

            MaterialAccessBase reference = null;
            foreach (var r in references)
            {
                reference = r.Reference;
                // Only objects whose active state differs are touched, so repeating the same value
                // changes nothing. A selection whose Reference or Renderer is null is skipped.
                if (reference != null && reference.Renderer != null && reference.Renderer.gameObject.activeSelf != setActive)
                {
                    reference.Renderer.gameObject.SetActive(setActive);
                }
            }
        }
    }

    public class MaterialPropertySetterFloatSetupSetActiveGameObject : MaterialPropertySetterFloatSetup
    {
        private MaterialPropertySetterFloatSetActiveGameObject _materialPropertySetter;

        public override MaterialPropertySetterFloat GetSetter()
        {
            if (_materialPropertySetter == null)
            {
                _materialPropertySetter = new MaterialPropertySetterFloatSetActiveGameObject();
            }
            return _materialPropertySetter;
        }
    }

    public class MaterialPropertySetterFloatSwapMaterial : MaterialPropertySetterFloat
    {
        /// <summary>
        /// A value below 1 assigns the given material to each reference, and 1 or more puts back
        /// each selection's own Material. So 0 applies material everywhere and 1 restores the
        /// stored ones. Null selections or references are skipped.
        /// </summary>
        public override void Set(Material material, List<MaterialSelection> references, float value)
        {
            if (DotNetHelper.NullOrEmptyGeneric<MaterialSelection>(references)) return;

            bool useSource = value < 1;
            foreach (var r in references)
            {
                if (r != null && r.Reference != null)
                {
                    r.Reference.Material = useSource ? material : r.Material;
                }
            }
        }
    }

    public class MaterialPropertySetterFloatSetupSwapMaterial : MaterialPropertySetterFloatSetup
    {
        private MaterialPropertySetterFloatSwapMaterial _materialPropertySetter;

        public override MaterialPropertySetterFloat GetSetter()
        {
            if (_materialPropertySetter == null)
            {
                _materialPropertySetter = new MaterialPropertySetterFloatSwapMaterial();
            }
            return _materialPropertySetter;
        }
    }
}
