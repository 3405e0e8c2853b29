// Stand-in for UnityEngine.FilterMode and Texture.filterMode (Unity engine): the sampling setting kept on the texture; nothing is sampled.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public partial class Texture
    {
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }
}
