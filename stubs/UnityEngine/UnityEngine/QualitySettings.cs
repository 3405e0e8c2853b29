// Stand-in for UnityEngine.QualitySettings and UnityEngine.ColorSpace (Unity engine): Unity's six default quality levels, the chosen one kept in PlayerPrefs "UnityGraphicsQuality" as the Windows player does; gamma colour space.
namespace UnityEngine
{
    public enum ColorSpace
    {
        Gamma = 0,
        Linear = 1
    }

    public sealed partial class QualitySettings
    {
        const string PrefsKey = "UnityGraphicsQuality";
        const int DefaultLevel = 5;
        static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        static int s_Level = -1;
        static int s_Generation;

        public static string[] names
        {
            get { return (string[])s_Names.Clone(); }
        }

        public static ColorSpace activeColorSpace
        {
            get { return ColorSpace.Gamma; }
        }

        public static ColorSpace desiredColorSpace
        {
            get { return ColorSpace.Gamma; }
        }

        public static int GetQualityLevel()
        {
            // A fresh engine state (EngineHost.Reset) re-reads the stored level.
            if (s_Level < 0 || s_Generation != Object.s_Generation)
            {
                s_Generation = Object.s_Generation;
                s_Level = Mathf.Clamp(PlayerPrefs.GetInt(PrefsKey, DefaultLevel), 0, s_Names.Length - 1);
            }
            return s_Level;
        }

        public static void SetQualityLevel(int index)
        {
            if (index < 0 || index >= s_Names.Length)
            {
                return;
            }
            GetQualityLevel();
            s_Level = index;
            PlayerPrefs.SetInt(PrefsKey, index);
        }
    }
}
