namespace NordaVan.TCore.TDebug.TLog
{
    using System;

    // A log entry as the console window lists it: the entry, its channel, and the short text of its row.
    public class ConsoleWindowLog
    {
        private const int _iShortTextLines = 2;
        private const int _iShortTextLength = 256;

        private CustomLog.LogItem _logItem;
        private ConsoleWindowChannel _channel;
        private string _sShortText;

        public CustomLog.LogItem LogItem { get { return _logItem; } }
        public ConsoleWindowChannel Channel { get { return _channel; } }
        public string ShortText { get { if (_sShortText == null) CreateShortText(); return _sShortText; } }

        public ConsoleWindowLog(CustomLog.LogItem logItem, ConsoleWindowChannel channel)
        {
            _logItem = logItem;
            _channel = channel;
        }

        // ---------------------------------------------
        // the first lines of the message, as many as fit a row
        public void CreateShortText()
        {
            string sMessage = (_logItem != null && _logItem.Message != null) ? _logItem.Message : string.Empty;
            string[] lines = sMessage.Replace("\r", "").Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string sShort = string.Join("\n", lines, 0, Math.Min(lines.Length, _iShortTextLines));
            if (sShort.Length > _iShortTextLength) sShort = sShort.Substring(0, _iShortTextLength) + "...";
            _sShortText = sShort;
        }
    }
}
