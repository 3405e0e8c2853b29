// Stand-in for a material asset made in Unity's editor (Unity engine): a new material uses the Standard shader, which declares
// its usual properties (colour, textures, rendering-mode blend state). Only the host's `new Material` (EngineHost.CreateSerialized)
// reaches this constructor; scripts make materials from a shader or a material.
namespace UnityEngine
{
    public partial class Material
    {
        static readonly string[] s_StandardProperties =
        {
            "_Color", "_MainTex", "_Cutoff", "_Glossiness", "_Metallic", "_BumpMap", "_EmissionColor", "_Mode", "_SrcBlend", "_DstBlend", "_ZWrite"
        };

        Material() : this(Shader.Find("Standard"))
        {
            name = "New Material";
            shader.m_PropertyNames.UnionWith(s_StandardProperties);
        }
    }
}
