/*
 * For one log channel, builds the colour and the small colour texture the console window draws. It
 * also holds public filter flags and per-type counters that the window reads and changes directly;
 * ResetCount sets the counters back to zero.
 */
namespace NordaVan.TCore.TDebug.TLog
{
    using UnityEngine;

    // A log channel as the console window shows it: its colour, what is shown of it, and its entry counts per type.
    public class ConsoleWindowChannel
    {
        private static readonly Color __colorDefault = new Color(0.705f, 0.705f, 0.705f, 1);

        private LogChannel _logChannel;
        private Color _color;

        public Texture2D _tex2DColor;
        public bool _bActive = true;
        public bool _bShowLog = true;
        public bool _bShowWarnings = true;
        public bool _bShowErrors = true;
        public int _iLogCount;
        public int _iWarningCount;
        public int _iErrorCount;

        public LogChannel LogChannel { get { return _logChannel; } }
        public string Name { get { return (_logChannel != null) ? _logChannel.ChannelName : "null"; } }
        public Color Color { get { return _color; } }

        public ConsoleWindowChannel(LogChannel logChannel)
        {
            _logChannel = logChannel;
            // A null channel or a ColorShift of 0 gives the grey default. Any other shift is
            // divided by 256 to give a hue: 128 gives 0.5, which becomes cyan (0.4, 1, 1), and 256
            // wraps back to red.
            _color = (logChannel == null || logChannel.ColorShift == 0) ? __colorDefault : GetHueColor(logChannel.ColorShift / 256f);
            _tex2DColor = CustomLogHelper.GetTexture(2, 2, _color, HideFlags.HideAndDontSave);
        }

        public void ResetCount()
        {
            _iLogCount = 0;
            _iWarningCount = 0;
            _iErrorCount = 0;
        }

        // ---------------------------------------------
        // light colour of the given hue (0..1)
        static Color GetHueColor(float hue)
        {
            // Only the fractional part of the hue counts, so 1.25 acts like 0.25. Multiplying by 6
            // spreads h over 0..6, the six segments of the hue circle.
            float h = (hue - Mathf.Floor(hue)) * 6f;
            float r = Mathf.Clamp01(Mathf.Abs(h - 3f) - 1f);
            float g = Mathf.Clamp01(2f - Mathf.Abs(h - 2f));
            float b = Mathf.Clamp01(2f - Mathf.Abs(h - 4f));
            // Each component is lifted into 0.4..1, so the colour stays light: pure red becomes
            // (1, 0.4, 0.4).
            return new Color(0.4f + 0.6f * r, 0.4f + 0.6f * g, 0.4f + 0.6f * b, 1f);
        }
    }
}
