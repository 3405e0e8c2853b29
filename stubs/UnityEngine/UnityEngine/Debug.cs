// Stand-in for UnityEngine.Debug and UnityEngine.LogType (Unity engine): logging raised through Application.logMessageReceived(Threaded).
using System;
using System.Diagnostics;
using System.Text;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static partial class Debug
    {
        /// <summary>
        /// Always true here; in Unity it is false in a player build that is not a development
        /// build.
        /// </summary>
        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// Every context argument in this class is dropped, so no object is linked to the message;
        /// Unity passes it on so the editor can highlight that object.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }

        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            if (exception == null)
            {
                Write(LogType.Exception, "NullReferenceException: exception is null");
                return;
            }
            string condition = exception.GetType().Name + ": " + exception.Message;
            Application.RaiseLogMessage(condition, exception.StackTrace ?? "", LogType.Exception);
        }

        /// <summary>
        /// The condition is checked in every build here; Unity marks Debug.Assert as conditional on
        /// UNITY_ASSERTIONS, so calls to it are removed from builds where that symbol is not
        /// defined.
        /// </summary>
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, Object context) { Assert(condition); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, object message, Object context) { Assert(condition, message); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, string message, Object context) { Assert(condition, message); }

        /// <summary>
        /// These draw nothing; in Unity the lines appear in the Scene view, and in the Game view
        /// when gizmos are shown there, for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }

        private static void Write(LogType type, object message)
        {
            string condition = message == null ? "Null" : message.ToString();
            Application.RaiseLogMessage(condition, CallerStackTrace(), type);
        }

        // Unity-like trace of the caller ("Type:Method (Args)" per line), frames of Debug itself left out.
        internal static string CallerStackTrace()
        {
            StackFrame[] frames = new StackTrace(2, false).GetFrames();
            if (frames == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            foreach (StackFrame frame in frames)
            {
                var method = frame.GetMethod();
                if (method == null || method.DeclaringType == typeof(Debug) || method.DeclaringType == typeof(UnityEngine.Assertions.Assert))
                {
                    continue;
                }
                sb.Append(method.DeclaringType != null ? method.DeclaringType.FullName : "?").Append(':').Append(method.Name).Append(" (");
                var parameters = method.GetParameters();
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (i > 0) sb.Append(',');
                    sb.Append(parameters[i].ParameterType.Name);
                }
                sb.Append(")\n");
            }
            return sb.ToString();
        }
    }
}
