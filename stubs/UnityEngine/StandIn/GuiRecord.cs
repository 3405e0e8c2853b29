// Stand-in machinery (not a Unity API): the texts the immediate-mode GUI stand-in labelled in a frame, for the host's dump.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static partial class GuiRecord
    {
        static readonly List<string> s_Labels = new List<string>();
        static int s_Frame = -1;

        // The texts labelled in the last frame that ran IMGUI code (OnGUI).
        public static IList<string> Labels
        {
            get
            {
                lock (s_Labels)
                {
                    return s_Labels.ToArray();
                }
            }
        }

        internal static void Clear()
        {
            lock (s_Labels)
            {
                s_Labels.Clear();
                s_Frame = -1;
            }
        }

        internal static void Record(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            lock (s_Labels)
            {
                if (Time.frameCount != s_Frame)
                {
                    s_Labels.Clear();
                    s_Frame = Time.frameCount;
                }
                s_Labels.Add(text);
            }
        }
    }
}
