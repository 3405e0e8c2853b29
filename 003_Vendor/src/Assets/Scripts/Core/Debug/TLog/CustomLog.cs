/*
 * Collects log messages into a shared in-memory list of LogItem records and keeps a registry of
 * LogChannel instances. Channels register themselves when constructed and pass messages to Log.
 * Log fills in a default channel and a stack trace, optionally writes to the channel's LogWriter,
 * stores the item and notifies the item-added listener. Adding or removing that listener flips
 * every channel's forwarding flag, which decides whether non-default channels route messages here
 * or to Unity's console. SetHandleUnityLog counts requesters and subscribes to Unity's log
 * callback, so Unity console messages also become items.
 */
namespace NordaVan.TCore.TDebug.TLog
{

    using System.Collections.Generic;
    using System.Threading;
    using UnityEngine;

    
    public class CustomLog
    {
        // ---------------------------------------------
        // UNITY
        static Thread _threadUnity = Thread.CurrentThread;
        // LOG ITEMS
        static List<LogItem> __items;
        static DelegateLogItemArgument __onLogItemAdded;
        public static DelegateNoArgument __onLogCleared;
        public static List<LogItem> Items { get { return __items; } }
        // CHANNELS
        static List<LogChannel> __channels;
        public static DelegateLogChannelArgument __onLogChannelAdded;
        public static List<LogChannel> Channels { get { return __channels; } }

        // UNITY LOG
        static List<object> __unityLogRequester;

        /// <summary>
        /// Unsubscribing before subscribing keeps HandleUnityLogMessage attached at most once,
        /// however often true is assigned.
        /// </summary>
        static bool HandleUnityLog { set {
            Application.logMessageReceived -= HandleUnityLogMessage;
            if (value) Application.logMessageReceived += HandleUnityLogMessage;
        } }
        // ---------------------------------------------
        public class LogItem
        {
            int _iFrame;
            LogChannel _channel;
            string _sMessage, _sStackTrace;
            LogType _logType;
            public int Frame { get { return _iFrame; } }
            public LogChannel Channel { get { return _channel; } }
            public string Message { get { return _sMessage; } }
            public string StackTrace { get { return _sStackTrace; } }
            public LogType LogType { get { return _logType; } }

            public LogItem(int frame, LogChannel channel, string message, string stackTrace, LogType logType)
            {

                _iFrame = frame;
                _channel = channel;
                _sMessage = message;
                _sStackTrace = stackTrace;
                _logType = logType;
            }
        }
        // ---------------------------------------------
        // ---------------------------------------------
        public delegate void DelegateLogItemArgument(LogItem arg);
        public delegate void DelegateNoArgument();
        public delegate void DelegateLogChannelArgument(LogChannel arg);
        // ---------------------------------------------
        public static bool IsMainThread { get { return Thread.CurrentThread == _threadUnity; } }
        /// <summary>
        /// Time.frameCount may only be read on Unity's main thread, so other threads get 0 and
        /// their LogItems carry frame 0.
        /// </summary>
        public static int Frame { get {
            if (IsMainThread) return Time.frameCount;
            else return 0;
        } }
        // ---------------------------------------------
        public static void SetHandleUnityLog(bool value, object requester)
        {
            

            // The list is purged of null entries first, and is rebuilt only when at least one null
            // was counted.
            if (__unityLogRequester == null) __unityLogRequester = new List<object>();
            int requesterCount = 0;
            foreach (object o in __unityLogRequester)
            {
                requesterCount += (o != null) ? 1 : 0;
            }
            if (requesterCount != __unityLogRequester.Count)
            {
                List<object> updatedList = new List<object>(requesterCount);
                foreach (object o in __unityLogRequester)
                {
                    if (o != null) updatedList.Add(o);
                }
                __unityLogRequester = updatedList;
            }
            if (value)
            {
                HandleUnityLog = true;
                // Find compares references, so a requester that asks twice is stored once.
                if (__unityLogRequester.Find(x => x == requester) == null) __unityLogRequester.Add(requester);
            }
            else
            {
                // Example: A and B enable, then A disables and the handler stays attached; when B
                // disables, the list is empty and the handler is detached.
                __unityLogRequester.Remove(requester);
                if (__unityLogRequester.Count == 0) HandleUnityLog = false;
            }
        }

        // ---------------------------------------------
        static string GetStackTrace(int skipFrames)
        {
            string sStackTrace = "";
            // Frames below skipFrames are dropped, counting GetStackTrace itself as frame 0.
            var st = new System.Diagnostics.StackTrace(true);
            for (int i = skipFrames; i < st.FrameCount; i++)
            {
                var sf = st.GetFrame(i);
                string sFilename = sf.GetFileName();
                if (sFilename == null) sFilename = "null";
                // Trims the path to start at the Assets folder, trying backslashes first and then
                // forward slashes; e.g. proj/Assets/A.cs becomes Assets/A.cs. A match at index 0
                // is left untouched.
                int idxFilename = sFilename.IndexOf("\\Assets\\");
                if (idxFilename < 0) idxFilename = sFilename.IndexOf("/Assets/");
                if (idxFilename > 0) sFilename = sFilename.Substring(idxFilename + 1);
                string sReturnType = "";
                string sMethod1 = sf.GetMethod().ToString();
                // MethodBase.ToString puts the return type before the first space, e.g. "Void
                // Run(Int32)" splits into "Void" and "Run(Int32)".
                int idxSpace = sMethod1.IndexOf(' ');
                if (idxSpace > 0)
                {
                    sReturnType = sMethod1.Substring(0, idxSpace);
                    sMethod1 = sMethod1.Substring(idxSpace + 1);
                }
                // Gives one line per frame, e.g. "Void Player:Run(Int32) (at
                // Assets/Player.cs:42)".
                sStackTrace += ("" + sReturnType + " " + sf.GetMethod().ReflectedType.Name + ":" + sMethod1 + " (at " + sFilename + ":" + sf.GetFileLineNumber() + ")\n");
            }
            return sStackTrace;
        }

        // ---------------------------------------------
        public static void Log(string msg, LogType logType,
                string stackTrace = null, int stackTraceSkipFrames = 3,
                LogChannel channel = null,
                LogWriter logWriter = null)
        {
            if (__items == null) __items = new List<LogItem>();
            // Reading the default singleton may construct it, and construction registers it as a
            // channel.
            if (channel == null) channel = CustomLogChannelSingleton<DefaultLogChannel>.Instance;
            // A trace is captured only when none is passed in; the default of 3 skips
            // GetStackTrace, Log and Log's direct caller.
            if (stackTrace == null) stackTrace = GetStackTrace(stackTraceSkipFrames);
            // WRITE TO FILE
            if (logWriter != null) logWriter.Write(string.Format("[{0}] [{1}] [{2}] {3}\n\n{4}", channel.ChannelName, Frame.ToString(), logType, msg, stackTrace));
            // ADD TO LOG
            LogItem newItem = new LogItem(Frame, channel, msg, stackTrace, logType);
            __items.Add(newItem);
            // The listener runs after the item is stored, so Items already contains it.
            if (__onLogItemAdded != null) __onLogItemAdded(newItem);
        }
        // ---------------------------------------------
        public static void ClearLog()
        {
            if (__items == null) __items = new List<LogItem>();
            else __items.Clear();
            if (__onLogCleared != null) __onLogCleared();
        }
        // ---------------------------------------------
        static void RegisterDefaultChannel()
        {
            if (__channels == null) __channels = new List<LogChannel>();
            if (__channels.Count == 0)
            {
                LogChannel defaultChannel = CustomLogChannelSingleton<DefaultLogChannel>.Instance;
                // This check matters when the default singleton does not exist yet. Reading
                // Instance constructs it, and its constructor registers it into the empty list, so
                // it is already present here and is not added twice.
                if (__channels.Contains(defaultChannel)) return;
                __channels.Add(defaultChannel);
                // Forwarding is on only while no item-added listener is registered.
                SetLogChannelForward(!HasLogItemAddedListener());
                if (__onLogChannelAdded != null) __onLogChannelAdded(defaultChannel);
            }
        }
        // ---------------------------------------------
        public static void RegisterLogChannel(LogChannel channel)
        {
            if (channel == null) return;
            if (__channels == null) __channels = new List<LogChannel>();
            // Any non-default registration first ensures the default channel is registered, so the
            // default is registered before every other channel.
            if (!channel.IsDefaultChannel) RegisterDefaultChannel();
            // A duplicate is ignored by reference, and neither the flags nor the listeners are
            // touched.
            if (__channels.Find(x => x == channel) != null) return;
            __channels.Add(channel);
            SetLogChannelForward(!HasLogItemAddedListener());
            if (__onLogChannelAdded != null) __onLogChannelAdded(channel);
        }
        // ---------------------------------------------
        static void HandleUnityLogMessage(string logString, string stackTrace, LogType type) { Log(logString, type, stackTrace, 0); }
        // ---------------------------------------------
        public static bool HasLogItemAddedListener()
        {
            return __onLogItemAdded != null;
        }
        public static void RegisterLogItemAddedListener(DelegateLogItemArgument listener)
        {
            __onLogItemAdded += listener;
            // Any listener turns forwarding off, so non-default channels send their messages
            // through Log to that listener.
            SetLogChannelForward(!HasLogItemAddedListener());
        }
        public static void UnregisterLogItemAddedListener(DelegateLogItemArgument listener)
        {
            __onLogItemAdded -= listener;
            SetLogChannelForward(!HasLogItemAddedListener());
        }
        static void SetLogChannelForward(bool forward)
        {
            if (__channels == null) return;
            
            foreach(LogChannel lc in __channels)
            {
                // DefaultLogChannel overrides this setter and stays non-forwarding.
                lc.ForwardMessages = forward;
            }
        }
    }

}
