// Stand-in for UnityEngine.GUI, GUILayout, GUILayoutOption and GUIUtility (Unity engine, immediate-mode GUI): nothing is drawn
// and nothing is clicked; the texts labelled are recorded per frame (StandIn.GuiRecord) so the host can list them.
namespace UnityEngine
{
    public partial class GUI
    {
        /// <summary>
        /// Setting this stores the colour only, since nothing is drawn; in Unity it tints every
        /// control drawn after it.
        /// </summary>
        public static Color color { get; set; } = Color.white;
        public static bool changed { get; set; }
    }

    public sealed partial class GUILayoutOption
    {
        internal readonly string m_Kind;
        internal readonly object m_Value;

        internal GUILayoutOption(string kind, object value)
        {
            m_Kind = kind;
            m_Value = value;
        }
    }

    public partial class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        /// <summary>
        /// Returns the position it is given; Unity returns the position after the user scrolls or
        /// drags the view.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            StandIn.GuiRecord.Record(text);
        }

        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            StandIn.GuiRecord.Record(text);
        }

        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            StandIn.GuiRecord.Record(content != null ? content.text : null);
            // Always false here, since nothing is clicked; Unity's Button gives true in the frame
            // the user clicks it.
            return false;
        }

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            StandIn.GuiRecord.Record(text);
            // Returns the value unchanged; in Unity a click on the toggle returns the flipped
            // value.
            return value;
        }

        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            StandIn.GuiRecord.Record(content != null ? content.text : null);
            return value;
        }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("ExpandHeight", expand); }
    }

    public partial class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
    }
}
