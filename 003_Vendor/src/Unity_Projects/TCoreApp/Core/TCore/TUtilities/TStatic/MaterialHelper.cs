/*
 * Helpers that switch Standard-shader materials between rendering modes, read the mode back,
 * compare shaders, and create tagged runtime material copies. SetRenderMode writes blend factors,
 * depth write, keywords and render queue. GetStandardShaderRenderingMode infers the mode from
 * those same keywords alone, so it agrees with SetRenderMode only when the keywords were set that
 * way. Copies are tagged with MaterialInstanceFlags, and IsRuntimeInstance tests that tag, which
 * lets InstantiateIfNonRuntime avoid copying a copy.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public class MaterialHelper
    {
        public enum ShaderMatchMode { Reference, Name }

        /// <summary>
        /// The tag for copies made here. Unity neither saves nor automatically unloads DontSave
        /// objects, so callers own destroying them.
        /// </summary>
        public const HideFlags MaterialInstanceFlags = HideFlags.DontSave;
        public static readonly int __iRenderQueueBackground = (int) RenderQueue.Background;//1000;
        public static readonly int __iRenderQueueGeometry = (int) RenderQueue.Geometry;//2000;
        public static readonly int __iRenderQueueAlphaTest = (int) RenderQueue.AlphaTest;//2450;
        public static readonly int __iRenderQueueTransparent = (int) RenderQueue.Transparent;//3000;
        public static readonly int __iRenderQueueOverlay = (int) RenderQueue.Overlay;//4000;

        public enum ERenderingMode { Opaque, Cutout, Fade, Transparent }

        /// <summary>
        /// Sets up one of four modes. Opaque and Cutout use One/Zero with depth write, Fade uses
        /// SrcAlpha/OneMinusSrcAlpha, and Transparent uses One/OneMinusSrcAlpha. The offset is
        /// added to the queue, so Fade with offset 5 gives 3005. An enum value outside the switch
        /// leaves Zero/Zero, touches no keywords, and sets the queue to -1 plus the offset.
        /// </summary>
        public static void SetRenderMode (Material standardShaderMaterial, ERenderingMode blendMode, int renderQueueOffset = 0)
        {
            if (standardShaderMaterial == null) return;

            // https://forum.unity.com/threads/standard-material-shader-ignoring-setfloat-property-_mode.344557/
            int sourceBlend = (int) BlendMode.Zero;
            int destinationBlend = (int) BlendMode.Zero;
            int depthWrite = 0;
            int renderQueue = -1;
            switch (blendMode)
            {
                case ERenderingMode.Opaque:
                    sourceBlend = (int) BlendMode.One;
                    destinationBlend = (int) BlendMode.Zero;
                    depthWrite = 1;
                    renderQueue = __iRenderQueueGeometry;

                    standardShaderMaterial.DisableKeyword ("_ALPHATEST_ON");
                    standardShaderMaterial.DisableKeyword ("_ALPHABLEND_ON");
                    standardShaderMaterial.DisableKeyword ("_ALPHAPREMULTIPLY_ON");
                    break;
                case ERenderingMode.Cutout:
                    sourceBlend = (int) BlendMode.One;
                    destinationBlend = (int) BlendMode.Zero;
                    depthWrite = 1;
                    renderQueue = __iRenderQueueAlphaTest;

                    standardShaderMaterial.EnableKeyword ("_ALPHATEST_ON");
                    standardShaderMaterial.DisableKeyword ("_ALPHABLEND_ON");
                    standardShaderMaterial.DisableKeyword ("_ALPHAPREMULTIPLY_ON");
                    break;
                case ERenderingMode.Fade:
                    sourceBlend = (int) BlendMode.SrcAlpha;
                    destinationBlend = (int) BlendMode.OneMinusSrcAlpha;
                    depthWrite = 0;
                    renderQueue = __iRenderQueueTransparent;

                    standardShaderMaterial.DisableKeyword ("_ALPHATEST_ON");
                    standardShaderMaterial.EnableKeyword ("_ALPHABLEND_ON");
                    standardShaderMaterial.DisableKeyword ("_ALPHAPREMULTIPLY_ON");
                    break;
                case ERenderingMode.Transparent:
                    sourceBlend = (int) BlendMode.One;
                    destinationBlend = (int) BlendMode.OneMinusSrcAlpha;
                    depthWrite = 0;
                    renderQueue = __iRenderQueueTransparent;

                    standardShaderMaterial.DisableKeyword ("_ALPHATEST_ON");
                    standardShaderMaterial.DisableKeyword ("_ALPHABLEND_ON");
                    standardShaderMaterial.EnableKeyword ("_ALPHAPREMULTIPLY_ON");
                    break;
            }

            // Each property is guarded, so a shader that lacks it still gets the keyword and queue
            // changes.
            if (standardShaderMaterial.HasProperty ("_SrcBlend"))
            {
                standardShaderMaterial.SetInt ("_SrcBlend", sourceBlend);
            }
            if (standardShaderMaterial.HasProperty ("_DstBlend"))
            {
                standardShaderMaterial.SetInt ("_DstBlend", destinationBlend);
            }
            if (standardShaderMaterial.HasProperty ("_ZWrite"))
            {
                standardShaderMaterial.SetInt ("_ZWrite", depthWrite);
            }

            // For the Opaque mode, -1 is not reached: renderQueue here is always one of the
            // constants unless blendMode matched no case.
            standardShaderMaterial.renderQueue = renderQueue + renderQueueOffset;
        }

        /// <summary>
        /// Checks keywords in the order Cutout, Fade, Transparent. A null material or none of these
        /// keywords gives Opaque.
        /// </summary>
        public static ERenderingMode GetStandardShaderRenderingMode (Material material)
        {
            if (material == null) return ERenderingMode.Opaque;
            string[] keywords = material.shaderKeywords;

            if (Array.Exists (keywords, x => x == "_ALPHATEST_ON"))
                return ERenderingMode.Cutout;

            if (Array.Exists (keywords, x => x == "_ALPHABLEND_ON"))
                return ERenderingMode.Fade;

            if (Array.Exists (keywords, x => x == "_ALPHAPREMULTIPLY_ON"))
                return ERenderingMode.Transparent;
            return ERenderingMode.Opaque;
        }

        public static bool MatchShader (Shader a, Shader b, ShaderMatchMode mode)
        {
            // The same reference, or both null, matches in either mode. Name mode also matches
            // different shader objects with equal names.
            if (a == b) return true;
            if (a == null || b == null) return false;

            if (mode == ShaderMatchMode.Name && a.name == b.name)
                return true;

            return false;
        }

        public static Material Instantiate (Shader shader)
        {
            if (shader == null)
                return null;

            Material material = new Material (shader);
            FlagAsRuntimeInstance (material);
            return material;
        }

        public static Material Instantiate (Material material)
        {
            if (material == null)
                return null;

            Material materialResult = new Material (material);
            FlagAsRuntimeInstance (materialResult);
            return materialResult;
        }

        /// <summary>
        /// Returns an already tagged material unchanged, so repeated calls do not pile up copies.
        /// </summary>
        public static Material InstantiateIfNonRuntime (Material material)
        {
            if (material == null)
                return null;

            if (IsRuntimeInstance (material))
            {
                return material;
            }

            Material materialResult = new Material (material);
            FlagAsRuntimeInstance (materialResult);
            return materialResult;
        }

        public static void FlagAsRuntimeInstance (Material material)
        {
            if (material == null) return;

            // OR keeps any flags already set.
            material.hideFlags |= MaterialInstanceFlags;
        }

        public static bool IsRuntimeInstance (Material material)
        {
            if (material == null)
                return false;

            return ((material.hideFlags & MaterialInstanceFlags) == MaterialInstanceFlags);
        }
    }
}
