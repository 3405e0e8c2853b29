/*
 * Defines the base log channel, which can be switched on or off, can forward to Unity's console
 * and can write to a file. Its constructor registers the instance with CustomLog and then calls
 * the virtual CustomCtor hook. CustomCtor runs after registration has set the forward flag, so
 * subclasses can override that flag there. Each ILog method drops the message while the channel is
 * disabled. A forwarding non-default channel prints to Unity's console with a "[name] [frame]"
 * prefix. In every other case the message goes to CustomLog.Log with this channel and its writer.
 */
namespace NordaVan.TCore.TDebug.TLog
{


    using UnityEngine;

    
    public class LogChannel : ICustomLogChannel
    {

        /// <summary>
        /// Counted from GetStackTrace: it, CustomLog.Log, ILog and one wrapper such as
        /// DefaultLogChannel.Log are skipped, so the trace starts at the wrapper's caller.
        /// </summary>
        protected int _iStackTraceSkipFrames = 4;
        protected bool _bEnabled = true;
        protected bool _bHaltOnError = true;
        protected bool _bForwardMessages = false;

        public virtual string ChannelName { get { return "Unset"; } }
        public virtual bool IsDefaultChannel { get { return false; } }

        public bool Enabled { get { return _bEnabled; } set { _bEnabled = value; } }
        public bool HaltOnError { get { return _bHaltOnError; } set { _bHaltOnError = value; } }
        public virtual bool ForwardMessages { get { return _bForwardMessages; } set { _bForwardMessages = value; } }

        public virtual byte ColorShift { get { return 0; } }

        // ---------------------------------------------
        LogWriter _logWriter;
        public bool WriteFile
        { get { return ((_logWriter != null) && (_logWriter.IsReady)); }
            // The file is named after ChannelName as it reads when file writing is first enabled;
            // enabling again reuses the open writer.
            set { if (value)
                {
                    if (_logWriter == null) _logWriter = new LogWriter(ChannelName + ".log");

                }
                else if (_logWriter != null)
                {
                    // Once closed and dropped, the writer is not reopened until WriteFile is set
                    // to true again, which truncates the file.
                    _logWriter.Close();
                    _logWriter = null;
                }
            } }

        // ---------------------------------------------
        protected LogChannel() { CustomLog.RegisterLogChannel(this); CustomCtor(); }
        // ---------------------------------------------
        protected virtual void CustomCtor() { }
        // ---------------------------------------------
        public void ILog(string msg)
        {
            if (!Enabled) return;
            // The forwarded path bypasses CustomLog's item list and this channel's file writer.
            if (ForwardMessages && !IsDefaultChannel) Debug.Log("[" + ChannelName + "] " + "[" + CustomLog.Frame.ToString() + "] " + msg);
            else CustomLog.Log(msg, LogType.Log, stackTraceSkipFrames: _iStackTraceSkipFrames, channel: this, logWriter: _logWriter);
        }
        // ---------------------------------------------
        public void ILogWarning(string msg)
        {
            if (!Enabled) return;
            if (ForwardMessages && !IsDefaultChannel) Debug.LogWarning("[" + ChannelName + "] " + "[" + CustomLog.Frame.ToString() + "] " + msg);
            else CustomLog.Log(msg, LogType.Warning, stackTraceSkipFrames: _iStackTraceSkipFrames, channel: this, logWriter: _logWriter);
        }
        // ---------------------------------------------
        public void ILogError(string msg)
        {
            if (!Enabled) return;
            if (ForwardMessages && !IsDefaultChannel) Debug.LogError("[" + ChannelName + "] " + "[" + CustomLog.Frame.ToString() + "] " + msg);
            else CustomLog.Log(msg, LogType.Error, stackTraceSkipFrames: _iStackTraceSkipFrames, channel: this, logWriter: _logWriter);
            Halt(_bHaltOnError, msg);
        }
        void Halt(bool halt, string msg) { }
    }
}
