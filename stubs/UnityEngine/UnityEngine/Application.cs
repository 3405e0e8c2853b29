// Stand-in for UnityEngine.Application (Unity engine) with LogCallback, RuntimePlatform, NetworkReachability and SystemLanguage.
using System;
using System.Globalization;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static partial class Application
    {
        private static readonly object s_LogLock = new object();
        private static bool s_RunInBackground;
        private static int s_TargetFrameRate = -1;
        private static bool s_IsFocused = true;

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static int QuitExitCode { get; private set; }

        /// <summary>
        /// Company, product, version and identifier are fixed strings in this stub, where Unity
        /// reads them from the built player's settings; persistentDataPath and temporaryCachePath
        /// are built from the first two.
        /// </summary>
        public static string companyName { get { return "NordaVan"; } }
        public static string productName { get { return "Albevex"; } }
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.NordaVan.Albevex"; } }

        /// <summary>
        /// The platform always reads as a Windows player, outside the editor and in play mode,
        /// whatever system the stub actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isFocused { get { return s_IsFocused; } internal set { s_IsFocused = value; } }
        public static bool runInBackground { get { return s_RunInBackground; } set { s_RunInBackground = value; } }
        public static int targetFrameRate { get { return s_TargetFrameRate; } set { s_TargetFrameRate = value; } }

        public static string dataPath { get { return EngineHost.DataPath; } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string absoluteURL { get { return ""; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    // Without the environment variable the folder follows the Linux player's
                    // layout under the home folder, even though platform reports a Windows player;
                    // reading the property also creates the folder.
                    path = Path.Combine(Path.Combine(Path.Combine(Path.Combine(home, ".config"), "unity3d"), companyName), productName);
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Path.Combine(Path.GetTempPath(), companyName), productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                try
                {
                    return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
                        ? NetworkReachability.ReachableViaLocalAreaNetwork
                        : NetworkReachability.NotReachable;
                }
                catch (Exception)
                {
                    return NetworkReachability.ReachableViaLocalAreaNetwork;
                }
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentCulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "af": return SystemLanguage.Afrikaans;
                    case "ar": return SystemLanguage.Arabic;
                    case "eu": return SystemLanguage.Basque;
                    case "be": return SystemLanguage.Belarusian;
                    case "bg": return SystemLanguage.Bulgarian;
                    case "ca": return SystemLanguage.Catalan;
                    case "zh":
                        return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK")
                            ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "cs": return SystemLanguage.Czech;
                    case "da": return SystemLanguage.Danish;
                    case "nl": return SystemLanguage.Dutch;
                    case "en": return SystemLanguage.English;
                    case "et": return SystemLanguage.Estonian;
                    case "fo": return SystemLanguage.Faroese;
                    case "fi": return SystemLanguage.Finnish;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "el": return SystemLanguage.Greek;
                    case "he": return SystemLanguage.Hebrew;
                    case "hu": return SystemLanguage.Hungarian;
                    case "is": return SystemLanguage.Icelandic;
                    case "id": return SystemLanguage.Indonesian;
                    case "it": return SystemLanguage.Italian;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "lv": return SystemLanguage.Latvian;
                    case "lt": return SystemLanguage.Lithuanian;
                    case "nb":
                    case "nn":
                    case "no": return SystemLanguage.Norwegian;
                    case "pl": return SystemLanguage.Polish;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ro": return SystemLanguage.Romanian;
                    case "ru": return SystemLanguage.Russian;
                    case "sh":
                    case "sr":
                    case "hr": return SystemLanguage.SerboCroatian;
                    case "sk": return SystemLanguage.Slovak;
                    case "sl": return SystemLanguage.Slovenian;
                    case "es": return SystemLanguage.Spanish;
                    case "sv": return SystemLanguage.Swedish;
                    case "th": return SystemLanguage.Thai;
                    case "tr": return SystemLanguage.Turkish;
                    case "uk": return SystemLanguage.Ukrainian;
                    case "vi": return SystemLanguage.Vietnamese;
                    case "iv": return SystemLanguage.English; // invariant culture
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void Quit()
        {
            Quit(0);
        }

        public static void Quit(int exitCode)
        {
            QuitExitCode = exitCode;
            EngineHost.RequestQuit();
        }

        /// <summary>
        /// Only prints the URL to standard output in this stub; Unity hands it to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("[OpenURL] " + url);
            Console.Out.Flush();
        }

        // Called by Debug for every message: the main-thread event and the threaded one, handler failures kept away from the caller.
        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers;
            LogCallback threadedHandlers;
            lock (s_LogLock)
            {
                handlers = logMessageReceived;
                threadedHandlers = logMessageReceivedThreaded;
            }
            // Both event lists run on the calling thread, one after the other, so
            // logMessageReceived also fires for messages logged from other threads, whereas Unity
            // raises it on the main thread only.
            Dispatch(handlers, condition, stackTrace, type);
            Dispatch(threadedHandlers, condition, stackTrace, type);
        }

        private static void Dispatch(LogCallback handlers, string condition, string stackTrace, LogType type)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (LogCallback handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(condition, stackTrace, type);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[Application.logMessageReceived handler failed] " + e);
                }
            }
        }

        internal static void ResetStatic()
        {
            lock (s_LogLock)
            {
                logMessageReceived = null;
                logMessageReceivedThreaded = null;
            }
            s_RunInBackground = false;
            s_TargetFrameRate = -1;
            s_IsFocused = true;
            QuitExitCode = 0;
        }
    }
}
