// Stand-in for UnityEngine.Gizmos (Unity engine): editor scene-view drawing; plain (draws nothing).
namespace UnityEngine
{
    public partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
