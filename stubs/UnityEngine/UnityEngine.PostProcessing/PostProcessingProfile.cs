// Stand-in for UnityEngine.PostProcessing.PostProcessingProfile and its ambient occlusion model (Post Processing Stack v1 package): plain settings holders.
using System;

namespace UnityEngine.PostProcessing
{
    public partial class PostProcessingProfile : ScriptableObject
    {
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
    }

    [Serializable]
    public abstract partial class PostProcessingModel
    {
        [SerializeField] bool m_Enabled;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    [Serializable]
    public partial class AmbientOcclusionModel : PostProcessingModel
    {
    }
}
