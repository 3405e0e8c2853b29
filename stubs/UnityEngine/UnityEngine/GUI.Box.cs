// Stand-in for GUI.Box(Rect, Texture), GUI.DrawTexture, GUI.matrix and GUILayout.Label(string) (Unity engine, immediate-mode
// GUI): nothing is drawn; the matrix is only kept; a label's text is recorded for the frame like the other GUI texts.
namespace UnityEngine
{
    public partial class GUI
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void Box(Rect position, Texture image)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public partial class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
            StandIn.GuiRecord.Record(text);
        }
    }
}
