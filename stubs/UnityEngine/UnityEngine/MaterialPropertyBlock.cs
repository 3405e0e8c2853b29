// Stand-in for UnityEngine.MaterialPropertyBlock (Unity engine): per-draw property overrides (the type only, as callers pass null).
namespace UnityEngine
{
    public sealed partial class MaterialPropertyBlock
    {
    }
}
