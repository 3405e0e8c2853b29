/*
 * Defines the fallback channel that CustomLog uses when no channel is given. It never forwards, so
 * while enabled its messages always reach CustomLog.Log, and its static wrappers log through the
 * singleton.
 */
namespace NordaVan.TCore.TDebug.TLog
{


    using UnityEngine;

    
    public class DefaultLogChannel : CustomLogChannelSingleton<DefaultLogChannel>
    {
        public override string ChannelName { get { return "Default"; } }
        public override bool IsDefaultChannel { get { return true; } }
        public override bool ForwardMessages { get { return false; } set { _bForwardMessages = false; } }

        public static void Log(string msg) { DefaultLogChannel.Instance.ILog(msg); }
        public static void LogWarning(string msg) { DefaultLogChannel.Instance.ILogWarning(msg); }
        public static void LogError(string msg) { DefaultLogChannel.Instance.ILogError(msg); }
    }
}
