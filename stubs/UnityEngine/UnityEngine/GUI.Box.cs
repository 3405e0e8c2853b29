// Stand-in for GUI.Box(Rect, Texture) and GUILayout.Label(string) (Unity engine, immediate-mode GUI): nothing is drawn; a
// label's text is recorded for the frame like the other GUI texts.
namespace UnityEngine
{
    public partial class GUI
    {
        public static void Box(Rect position, Texture image)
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
