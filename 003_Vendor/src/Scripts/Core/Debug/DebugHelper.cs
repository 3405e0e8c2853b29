namespace NordaVan.TCore.TDebug
{


    using UnityEngine;


    public static class DebugHelper
    {
        // ---------------------------------------------
        // Returns true when o is set (a destroyed UnityEngine.Object counts as unset), else logs msg and returns false.
        public static bool AssertNonNull(object o, string msg, Object context = null, LogType logType = LogType.Error)
        {
            bool bIsNull = (o is Object) ? ((Object)o) == null : o == null;
            if (bIsNull) Log(msg, context, logType);
            return !bIsNull;
        }
        // ---------------------------------------------
        // Returns the condition, logging msg as an error when it fails.
        public static bool Assert(bool condition, string msg, Object context = null, LogType logType = LogType.Error)
        {
            if (!condition) Log(msg, context, logType);
            return condition;
        }
        // ---------------------------------------------
        static void Log(string msg, Object context, LogType logType)
        {
            switch (logType)
            {
                case LogType.Log: Debug.Log(msg, context); break;
                case LogType.Warning: Debug.LogWarning(msg, context); break;
                default: Debug.LogError(msg, context); break;
            }
        }
    }
}
