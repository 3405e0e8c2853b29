/*
 * Property-copy templates that ConvertMaterial applies after the default copy when Match accepts
 * the source and target pair.
 */
using System;
using UnityEngine;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
    public abstract class SOMaterialPropertiesCopy : ScriptableObject
    {
        [SerializeField]
        private SOMaterialMatch[] _sourcematches;
        [SerializeField]
        private SOMaterialMatch[] _targetMatches;

        public abstract void CopyMaterialProperties(Material source, Material target);

        /// <summary>
        /// Needs at least one non-null source matcher that accepts the source and at least one
        /// non-null target matcher that accepts the target. A null or empty array on either side
        /// means the template never applies.
        /// </summary>
        public virtual bool Match(Material source, Material target)
        {
            if (source == null || target == null) return false;

            return (_sourcematches != null && Array.Exists(_sourcematches, x => x != null && x.Match(source))) 
                && (_targetMatches != null && Array.Exists(_targetMatches, x => x != null && x.Match(target)));
        }
    }

    public class SOMaterialPropertiesCopyStandardShaderMode : SOMaterialPropertiesCopy
    {
        [SerializeField]
        private MaterialHelper.ERenderingMode _targetMode;
        [SerializeField]
        private int _renderQueueOffset;

        /// <summary>
        /// Ignores the source and only switches the target to the configured rendering mode,
        /// passing the queue offset to SetRenderMode.
        /// </summary>
        public override void CopyMaterialProperties(Material source, Material target)
        {
            MaterialHelper.SetRenderMode(target, _targetMode, _renderQueueOffset);
        }
    }
}
