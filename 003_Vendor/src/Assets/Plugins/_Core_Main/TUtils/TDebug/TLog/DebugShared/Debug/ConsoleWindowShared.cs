/*
 * Shows log output in a console drawn with Unity's immediate-mode GUI. The layout has a menu bar,
 * a channel bar with per-channel filters and counters, a scrolling list of log rows, a detail
 * panel, and a draggable splitter between the list and the detail panel. OnEnable builds the
 * styles and textures, copies the channels and items that CustomLog already holds into local
 * ConsoleWindowChannel and ConsoleWindowLog wrappers, and only then subscribes to CustomLog
 * events, so that later additions and clears keep those lists in step. OnDisable and OnDestroy
 * drop the subscriptions. OnGUI draws either the full layout or, in standalone mode with a pin
 * set, just the channel bar, and then lets mouse events move the splitter. The selection, click
 * timing, scroll positions and splitter ratio persist in fields between OnGUI calls.
 */
namespace NordaVan.TCore.TDebug.TLog
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Serializable so that Unity can store the [SerializeField] state (rects, scroll positions,
    /// styles, textures, splitter ratio) as part of whatever object holds this instance.
    /// </summary>
    [Serializable]
    public class ConsoleWindowShared
    {
        /// <summary>
        /// Only the window type is kept; it selects the Standalone or Editor branches in OnEnable
        /// and in the drawing methods.
        /// </summary>
        public ConsoleWindowShared(EConsoleWindowType type, object editorWindow)
        {
            _type = type;
        }
        public enum EConsoleWindowType
        {
            Editor,
            Standalone
        }
        private EConsoleWindowType Type { get { return _type; } }

        /// <summary>
        /// Fixed height of one log row. It sizes each row button in DrawLogItem and is also the
        /// per-row step ScrollToEnd uses, so both places depend on this one value.
        /// </summary>
        private const int _iLogItemHeight = 32;
        /// <summary>
        /// Gap below the log panel before the detail panel starts. The splitter hit area is twice
        /// this value and is centred on the split line.
        /// </summary>
        private const float _fHeightResizer = 5;
        /// <summary>
        /// The full layout stacks the menu bar and then the channel bar, so the log list starts at
        /// 20 + 20 = 40 pixels.
        /// </summary>
        private const float _fHeightBarMenu = 20;
        private const float _fHeightBarChannel = 20;
        /// <summary>
        /// Fraction of the window height at which the log list ends and the splitter sits. Resize
        /// keeps it within 0.1 to 0.9. For example, with a height of 250 and a ratio of 0.5 the
        /// split falls at 125.
        /// </summary>
        [SerializeField]
        private float _fPanelSizeRatio = 0.5f;
        [SerializeField]
        private Color _colorDefaultText = new Color(0.705f, 0.705f, 0.705f, 1);
        /// <summary>
        /// Each of these strings holds a single character that is drawn with the icon font OnEnable
        /// assigns to _guiStyleToolbarButtonFont. They serve as labels for the channel setting
        /// toggles.
        /// </summary>
        private readonly string _sIconFile = ((char)61987).ToString();
        private readonly string _sIconHalt = ((char)62375).ToString();
        private readonly string _sIconForward = ((char)62205).ToString();
        private readonly string _sIconEnabled = ((char)62061).ToString();
        private readonly string _sIconDisabled = ((char)62060).ToString();

        public Rect Position { get { return _rectPosition; } set { _rectPosition = value; } }


        [SerializeField]
        private EConsoleWindowType _type;
        [SerializeField]
        private Rect _rectPosition = new Rect(20, 20, 400, 250);
        /// <summary>
        /// Splitter hit area. DrawResizer rewrites it on every draw and ProcessEvents tests the
        /// mouse against it, which is why DrawFull draws before it processes events.
        /// </summary>
        [SerializeField]
        private Rect _rectResizer;
        [SerializeField]
        private Vector2 _v2ScrollPosLogs;
        [SerializeField]
        private Vector2 _v2ScrollPosLogDetails;
        /// <summary>
        /// True from a left mouse-down inside _rectResizer until the next mouse-up; while it is
        /// set, every event moves the splitter.
        /// </summary>
        [SerializeField]
        private bool _bIsResizing = false;
        [SerializeField]
        private GUIStyle _guiStyleResizer;
        [SerializeField]
        private GUIStyle _guiStyleLogItem;
        [SerializeField]
        private GUIStyle _guiStyleToolbar;
        [SerializeField]
        private GUIStyle _guiStyleToolbarButton;
        [SerializeField]
        private GUIStyle _guiStyleToolbarColor;
        [SerializeField]
        private GUIStyle _guiStyleLogDetail;
        [SerializeField]
        private GUIStyle _guiStyleToolbarButtonFont;
        [SerializeField]
        private Texture2D _tex2DLogItemOdd;
        [SerializeField]
        private Texture2D _tex2DLogItemEven;
        [SerializeField]
        private Texture2D _tex2DLogItemSelected;
        [SerializeField]
        private Texture2D _tex2DIconError;
        [SerializeField]
        private Texture2D _tex2DIconErrorSmall;
        [SerializeField]
        private Texture2D _tex2DIconWarning;
        [SerializeField]
        private Texture2D _tex2DIconWarningSmall;
        [SerializeField]
        private Texture2D _tex2DIconInfo;
        [SerializeField]
        private Texture2D _tex2DIconInfoSmall;

        /// <summary>
        /// Tint applied to GUI.color while standalone drawing runs; Alpha reads and writes only its
        /// alpha channel. OnEnable resets it to opaque white.
        /// </summary>
        [SerializeField]
        private Color _colorOverride = Color.white;
        /// <summary>
        /// When set by the menu bar's Frame toggle, each row label is prefixed with "[frame] ".
        /// </summary>
        [SerializeField]
        private bool _bDisplayFrame = false;
        public float Alpha { get { return _colorOverride.a; } set { _colorOverride.a = value; } }

        public enum EConsoleWindowPinMode
        {
            None,
            Top,
            Bottom
        }
        /// <summary>
        /// Takes effect only in standalone mode. Without [SerializeField] Unity does not store this
        /// private field, so it returns to None when the object is reloaded.
        /// </summary>
        private EConsoleWindowPinMode _pinMode = EConsoleWindowPinMode.None;
        public EConsoleWindowPinMode PinMode { get { return _pinMode; } }

        /// <summary>
        /// Local mirrors of CustomLog's items and channels. They are not serialized and are rebuilt
        /// from CustomLog on every OnEnable.
        /// </summary>
        private List<ConsoleWindowLog> _logs;
        private List<ConsoleWindowChannel> _channels;
        /// <summary>
        /// The row shown in the detail panel, matched against rows by reference.
        /// </summary>
        private ConsoleWindowLog _logItemSelected;
        /// <summary>
        /// The last clicked row and the time of that click in DateTime ticks; DrawPanelLogs
        /// compares the next click against them to detect a double click.
        /// </summary>
        private ConsoleWindowLog _logItemClicked;
        private long _lTicksLastClick = 0;
        private const int _iDoubleClickThresholdMS = 300;

        public float HeightBarChannel
        {
            get
            {
                return _fHeightBarChannel;
            }
        }

        /// <summary>
        /// Both teardown hooks detach from CustomLog so that a disabled or destroyed window stops
        /// receiving items, clears and new channels.
        /// </summary>
        public void OnDisable()
        {
            Unregister();
        }

        public void OnDestroy()
        {
            Unregister();
        }

        /// <summary>
        /// The order matters here. Channels are mirrored before logs because LogItemAdd looks up
        /// each item's channel in _channels; an item added first would get no channel and never be
        /// drawn. Register comes last, so the items already present are read once and later ones
        /// arrive through HandleLogItemAdded.
        /// </summary>
        public void OnEnable()
        {
            _colorOverride = Color.white;
            Alpha = 1.0f;

            // Generated objects in the editor get HideAndDontSave plus NotEditable, which keeps
            // them out of the hierarchy and out of saved scenes. Standalone objects keep default
            // flags.
            HideFlags hideFlags = (Type == ConsoleWindowShared.EConsoleWindowType.Editor) ? HideFlags.NotEditable | HideFlags.HideAndDontSave : HideFlags.None;

            // In standalone mode, icons are loaded from Resources and row backgrounds are
            // generated only when the serialized field is still empty, so values that survive
            // serialization are reused.
            if (Type == EConsoleWindowType.Standalone)
            {
                if (_tex2DIconError == null)
                {
                    _tex2DIconError = Resources.Load("Console/icon_error") as Texture2D;
                }
                if (_tex2DIconWarning == null)
                {
                    _tex2DIconWarning = Resources.Load("Console/icon_warning") as Texture2D;
                }
                if (_tex2DIconInfo == null)
                {
                    _tex2DIconInfo = Resources.Load("Console/icon_info") as Texture2D;
                }
                if (_tex2DIconErrorSmall == null)
                {
                    _tex2DIconErrorSmall = Resources.Load("Console/icon_error_sml") as Texture2D;
                }
                if (_tex2DIconWarningSmall == null)
                {
                    _tex2DIconWarningSmall = Resources.Load("Console/icon_warning_sml") as Texture2D;
                }
                if (_tex2DIconInfoSmall == null)
                {
                    _tex2DIconInfoSmall = Resources.Load("Console/icon_info_sml") as Texture2D;
                }
                if (_tex2DLogItemOdd == null)
                {
                    _tex2DLogItemOdd = CustomLogHelper.GetTexture(2, 55, hideFlags, 1f);
                }
                if (_tex2DLogItemEven == null)
                {
                    _tex2DLogItemEven = CustomLogHelper.GetTexture(2, 60, hideFlags, 1f);
                }
                if (_tex2DLogItemSelected == null)
                {
                    _tex2DLogItemSelected = CustomLogHelper.GetTexture(2, 62, 95, 150, hideFlags, 1f);
                }
            }

            // The shared styles are created only if missing. _guiStyleLogItem's text colour is
            // overwritten per row in DrawPanelLogs and then reset to white.
            if (_guiStyleResizer == null)
            {
                _guiStyleResizer = new GUIStyle();
                _guiStyleResizer.name = "Resizer";
            }
            if (_guiStyleLogItem == null)
            {
                _guiStyleLogItem = new GUIStyle();
                _guiStyleLogItem.name = "LogItem";
                _guiStyleLogItem.normal.textColor = _colorDefaultText;
                _guiStyleLogItem.alignment = TextAnchor.UpperLeft;
                _guiStyleLogItem.clipping = TextClipping.Clip;
            }
            if (_guiStyleToolbarColor == null)
            {
                _guiStyleToolbarColor = new GUIStyle();
            }

            // The resizer background is rebuilt on every standalone enable, unlike the
            // null-guarded styles that follow.
            if (Type == EConsoleWindowType.Standalone)
            {
                _guiStyleResizer.normal.background = CustomLogHelper.GetTexture(16, 48, hideFlags, 1f);
                if (_guiStyleToolbar == null)
                {
                    _guiStyleToolbar = new GUIStyle();
                    _guiStyleToolbar.normal.textColor = _colorDefaultText;
                    _guiStyleToolbar.normal.background = Resources.Load("Console/toolbar_normal") as Texture2D;
                    _guiStyleToolbar.active.textColor = _colorDefaultText;
                    _guiStyleToolbar.onNormal.textColor = new Color(0.069f, 0.069f, 0.069f, 1);
                    _guiStyleToolbar.onActive.textColor = _colorDefaultText;
                    _guiStyleToolbar.onFocused.textColor = _colorDefaultText;
                    _guiStyleToolbar.border = new RectOffset(0, 0, 2, 2);
                    _guiStyleToolbar.padding = new RectOffset(6, 6, 0, 0);
                    _guiStyleToolbar.alignment = TextAnchor.UpperCenter;
                    _guiStyleToolbar.richText = false;
                    _guiStyleToolbar.clipping = TextClipping.Clip;
                    _guiStyleToolbar.contentOffset = new Vector2(0, -1);
                    _guiStyleToolbar.fixedHeight = 18;
                    _guiStyleToolbar.stretchWidth = false;
                }

                if (_guiStyleToolbarButton == null)
                {
                    _guiStyleToolbarButton = new GUIStyle();
                    _guiStyleToolbarButton.normal.textColor = _colorDefaultText;
                    _guiStyleToolbarButton.active.textColor = _colorDefaultText;
                    _guiStyleToolbarButton.onNormal.textColor = _colorDefaultText;
                    _guiStyleToolbarButton.onActive.textColor = _colorDefaultText;
                    _guiStyleToolbarButton.onFocused.textColor = _colorDefaultText;
                    _guiStyleToolbarButton.border = new RectOffset(6, 6, 0, 0);
                    _guiStyleToolbarButton.padding = new RectOffset(5, 5, 0, 0);
                    _guiStyleToolbarButton.overflow = new RectOffset(0, 1, 0, 0);
                    _guiStyleToolbarButton.alignment = TextAnchor.MiddleCenter;
                    _guiStyleToolbarButton.richText = false;
                    _guiStyleToolbarButton.clipping = TextClipping.Clip;
                    _guiStyleToolbarButton.fixedHeight = 18;
                    _guiStyleToolbarButton.normal.background = Resources.Load("Console/toolbarbutton_normal") as Texture2D;
                    _guiStyleToolbarButton.active.background = Resources.Load("Console/toolbarbutton_active") as Texture2D;
                    _guiStyleToolbarButton.onNormal.background = Resources.Load("Console/toolbarbutton_onnormal") as Texture2D;
                    _guiStyleToolbarButton.onFocused.background = Resources.Load("Console/toolbarbutton_onfocused") as Texture2D;
                }

                if (_guiStyleLogDetail == null)
                {
                    _guiStyleLogDetail = new GUIStyle();
                    _guiStyleLogDetail.normal.textColor = _colorDefaultText;
                    _guiStyleLogDetail.hover.textColor = _colorDefaultText;
                    _guiStyleLogDetail.active.textColor = _colorDefaultText;
                    _guiStyleLogDetail.focused.textColor = _colorDefaultText;

                    _guiStyleLogDetail.onNormal.textColor = _colorDefaultText;
                    _guiStyleLogDetail.onHover.textColor = _colorDefaultText;
                    _guiStyleLogDetail.onActive.textColor = _colorDefaultText;
                    _guiStyleLogDetail.onFocused.textColor = _colorDefaultText;

                    _guiStyleLogDetail.margin = new RectOffset(4, 4, 2, 2);
                    _guiStyleLogDetail.padding = new RectOffset(2, 2, 1, 2);

                    _guiStyleLogDetail.wordWrap = true;
                    _guiStyleLogDetail.richText = false;
                    _guiStyleLogDetail.clipping = TextClipping.Clip;
                }
            }

            // Rebuilt on every enable as a copy of the toolbar button style with the icon font
            // swapped in, so the icon toggles look like the other buttons but render the _sIcon
            // characters.
            _guiStyleToolbarButtonFont = new GUIStyle(_guiStyleToolbarButton);
            Font fontIcons = Resources.Load("Console/Console_Material-Design-Iconic") as Font;
            fontIcons.hideFlags = hideFlags;
            _guiStyleToolbarButtonFont.font = fontIcons;

            // Full width, lower half of the screen. For example, on a 1920x1080 screen this gives
            // Rect(0, 540, 1920, 540).
            if (Type == EConsoleWindowType.Standalone)
            {
                _rectPosition = new Rect(0, Screen.height * 0.5f, Screen.width, Screen.height * 0.5f);
            }

            // The log wrappers are about to be recreated, so an old selection could never match a
            // row again.
            _logItemSelected = null;
            DefaultLogChannel _logTemp = CustomLogChannelSingleton<DefaultLogChannel>.Instance;

            // PopulateChannels must fill _channels before PopulateLogs runs.
            _channels = new List<ConsoleWindowChannel>();
            PopulateChannels();

            _logs = new List<ConsoleWindowLog>();
            PopulateLogs();
            Register();
        }

        private void Repaint()
        {
        }

        /// <summary>
        /// When CustomLog.Channels is null the list stays empty. Existing channels pass through the
        /// same handler that later handles live additions.
        /// </summary>
        private void PopulateChannels()
        {
            if (CustomLog.Channels == null)
            {
                return;
            }
            foreach (LogChannel logChannel in CustomLog.Channels)
            {
                HandleChannelAdded(logChannel);
            }
        }

        /// <summary>
        /// Replays existing items through LogItemAdd, so counters and the scroll position end up as
        /// if each item had arrived live.
        /// </summary>
        private void PopulateLogs()
        {
            if (CustomLog.Items == null)
            {
                return;
            }
            foreach (CustomLog.LogItem logItem in CustomLog.Items)
            {
                LogItemAdd(logItem);
            }
        }

        /// <summary>
        /// Null channels are ignored. No check is made for duplicates, so a channel reported twice
        /// gets two wrappers, and LogItemAdd's Find will always pick the first.
        /// </summary>
        private void HandleChannelAdded(LogChannel arg)
        {
            if (arg == null)
            {
                return;
            }
            ConsoleWindowChannel _consoleWindowChannel = new ConsoleWindowChannel(arg);
            _channels.Add(_consoleWindowChannel);
            Repaint();
        }

        /// <summary>
        /// A null item adds nothing but still requests a repaint.
        /// </summary>
        private void HandleLogItemAdded(CustomLog.LogItem arg)
        {
            if (arg == null)
            {
                Repaint();
                return;
            }
            LogItemAdd(arg);
            Repaint();
        }

        /// <summary>
        /// Wraps one item, bumps the counter of its channel, appends it to _logs and scrolls to the
        /// end. The channel wrapper is found by comparing LogChannel with the item's Channel using
        /// ==. If none matches, the item is still listed with a null channel and is not counted;
        /// DrawPanelLogs hides items like that.
        /// </summary>
        private void LogItemAdd(CustomLog.LogItem logItem)
        {
            if (logItem == null)
            {
                return;
            }
            ConsoleWindowChannel _channel = null;
            if (_channels != null)
            {
                _channel = _channels.Find(x => x.LogChannel == logItem.Channel);
            }
            if (_channel != null)
            {
                // Only Warning and Error have their own counters. Log, Assert and Exception all
                // increase _iLogCount, even though DrawLogItem gives Assert and Exception the
                // error icon.
                switch (logItem.LogType)
                {
                    default:
                        _channel._iLogCount++;
                        break;
                    case LogType.Warning:
                        _channel._iWarningCount++;
                        break;
                    case LogType.Error:
                        _channel._iErrorCount++;
                        break;
                }
            }
            // Creates the list when it is missing, so an item arriving before OnEnable built it is
            // still recorded.
            if (_logs == null)
            {
                _logs = new List<ConsoleWindowLog>();
            }
            ConsoleWindowLog _consoleWindowLog = new ConsoleWindowLog(logItem, _channel);
            // Called before the wrapper is listed; DrawPanelLogs uses log.ShortText as the row
            // label.
            _consoleWindowLog.CreateShortText();
            _logs.Add(_consoleWindowLog);
            // Every new item moves the list back to the bottom, even if the user had scrolled up.
            ScrollToEnd();
        }

        /// <summary>
        /// Runs when CustomLog raises __onLogCleared. It zeroes the counters, empties the list and
        /// drops the selection so the detail panel goes blank. Channels are kept. It relies on
        /// OnEnable having created _channels and _logs before Register.
        /// </summary>
        private void HandleLogCleared()
        {
            foreach (ConsoleWindowChannel channel in _channels)
            {
                channel.ResetCount();
            }
            _logs.Clear();
            _logItemSelected = null;
            Repaint();
        }

        /// <summary>
        /// Unregister runs first so that enabling the window again does not add the same handlers a
        /// second time, which would make each item arrive twice.
        /// </summary>
        private void Register()
        {
            Unregister();

            CustomLog.RegisterLogItemAddedListener(HandleLogItemAdded);
            CustomLog.__onLogCleared += HandleLogCleared;
            CustomLog.__onLogChannelAdded += HandleChannelAdded;
            CustomLog.SetHandleUnityLog(true, this);
        }

        private void Unregister()
        {
            CustomLog.UnregisterLogItemAddedListener(HandleLogItemAdded);
            CustomLog.__onLogCleared -= HandleLogCleared;
            CustomLog.__onLogChannelAdded -= HandleChannelAdded;
            CustomLog.SetHandleUnityLog(false, this);
        }

        /// <summary>
        /// The pinned, bar-only view applies only to standalone windows; editor windows always draw
        /// the full layout.
        /// </summary>
        public void OnGUI()
        {
            bool _bDoPinnedWindow = (PinMode != EConsoleWindowPinMode.None) && Type == ConsoleWindowShared.EConsoleWindowType.Standalone;
            if (_bDoPinnedWindow)
            {
                DrawPinned();
            }
            else
            {
                DrawFull();
            }
        }

        /// <summary>
        /// Draws only the channel bar, at the top of Position or flush with its bottom. For
        /// example, with a height of 540 the bottom bar starts at 540 - 20 = 520.
        /// </summary>
        private void DrawPinned()
        {
            if (Type == EConsoleWindowType.Standalone)
            {
                GUI.color = _colorOverride;
            }
            if (_pinMode == EConsoleWindowPinMode.Top)
            {
                DrawChannelBar(new Rect(0, 0, Position.width, _fHeightBarChannel));
            }
            else
            {
                DrawChannelBar(new Rect(0, Position.height - _fHeightBarChannel, Position.width, _fHeightBarChannel));
            }
            if (Type == EConsoleWindowType.Standalone)
            {
                GUI.color = Color.white;
            }
        }

        /// <summary>
        /// Stacks the panels using _fPanelSizeRatio. With the default 400x250 rect and a ratio of
        /// 0.5: menu 0–20, channel bar 20–40, log list 40–125 (height 85), resizer hit rect at 120
        /// with height 10, detail 130–250. Drawing happens before ProcessEvents so that
        /// _rectResizer is current when the mouse is tested.
        /// </summary>
        private void DrawFull()
        {
            if (Type == EConsoleWindowType.Standalone)
            {
                GUI.color = _colorOverride;
            }

            DrawMenuBar(new Rect(0, 0, Position.width, _fHeightBarMenu));
            DrawChannelBar(new Rect(0, _fHeightBarMenu, Position.width, _fHeightBarChannel));
            DrawPanelLogs(new Rect(0, _fHeightBarMenu + _fHeightBarChannel, Position.width, Position.height * _fPanelSizeRatio - (_fHeightBarMenu + _fHeightBarChannel)));
            DrawPanelLogDetail(new Rect(0, Position.height * _fPanelSizeRatio + _fHeightResizer, Position.width, Position.height * (1 - _fPanelSizeRatio) - _fHeightResizer));
            DrawResizer(new Rect(0, Position.height * _fPanelSizeRatio - _fHeightResizer, Position.width, _fHeightResizer + _fHeightResizer));

            if (Type == EConsoleWindowType.Standalone)
            {
                GUI.color = Color.white;
            }

            // The tint is restored before events are handled, so the splitter logic runs with
            // GUI.color back to white.
            ProcessEvents(Event.current);

            if (Type == EConsoleWindowType.Editor)
            {
                if (GUI.changed)
                {
                    Repaint();
                }
            }
        }

        /// <summary>
        /// Clear only calls CustomLog.ClearLog. The local list and counters are emptied in
        /// HandleLogCleared, which is subscribed to CustomLog.__onLogCleared, not here.
        /// </summary>
        private void DrawMenuBar(Rect rect)
        {
            GUILayout.BeginArea(rect, _guiStyleToolbar);
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(new GUIContent("Clear"), _guiStyleToolbarButton))
            {
                CustomLog.ClearLog();
            }
            GUILayout.Space(5);
            _bDisplayFrame = GUILayout.Toggle(_bDisplayFrame, "Frame", _guiStyleToolbarButton);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.EndArea();
        }

        /// <summary>
        /// For each channel it draws a colour swatch, a name toggle that switches the channel's
        /// rows on or off, three filter toggles labelled with the info, warning and error counts,
        /// and then icon toggles that write straight to the underlying LogChannel settings.
        /// </summary>
        private void DrawChannelBar(Rect rect)
        {
            GUILayout.BeginArea(rect, _guiStyleToolbar);
            GUILayout.BeginHorizontal();
            GUILayout.Label("Channel:", _guiStyleToolbarButton);
            foreach (ConsoleWindowChannel channel in _channels)
            {
                GUILayout.Space(5);
                // The shared button style's pressed text colour is switched to the channel colour
                // for active channels, so the name toggle shows in that colour; it is set back to
                // the default after the channel's controls.
                if (channel._bActive)
                {
                    _guiStyleToolbarButton.onNormal.textColor = channel.Color;
                }
                _guiStyleToolbarColor.normal.background = channel._tex2DColor;
                GUILayout.Box("", _guiStyleToolbarColor, GUILayout.Width(20), GUILayout.ExpandHeight(true));
                channel._bActive = GUILayout.Toggle(channel._bActive, channel.Name, _guiStyleToolbarButton);
                channel._bShowLog = GUILayout.Toggle(channel._bShowLog, new GUIContent(channel._iLogCount.ToString(), _tex2DIconInfoSmall), _guiStyleToolbarButton);
                channel._bShowWarnings = GUILayout.Toggle(channel._bShowWarnings, new GUIContent(channel._iWarningCount.ToString(), _tex2DIconWarningSmall), _guiStyleToolbarButton);
                channel._bShowErrors = GUILayout.Toggle(channel._bShowErrors, new GUIContent(channel._iErrorCount.ToString(), _tex2DIconErrorSmall), _guiStyleToolbarButton);

                if (channel.LogChannel != null)
                {
                    LogChannel _c = channel.LogChannel;
                    // The label reflects the current state, swapping between the enabled and
                    // disabled icons.
                    _c.Enabled = GUILayout.Toggle(_c.Enabled, _c.Enabled ? _sIconEnabled : _sIconDisabled, _guiStyleToolbarButtonFont);
                    _c.HaltOnError = GUILayout.Toggle(_c.HaltOnError, _sIconHalt, _guiStyleToolbarButtonFont);
                    // The default channel gets no forward toggle.
                    if (!_c.IsDefaultChannel)
                    {
                        _c.ForwardMessages = GUILayout.Toggle(_c.ForwardMessages, _sIconForward, _guiStyleToolbarButtonFont);
                    }
                    // WriteFile is assigned only when the toggle actually changes, so its setter
                    // is not called on every GUI pass.
                    bool _isOn = _c.WriteFile;
                    bool _isOnNew = GUILayout.Toggle(_isOn, _sIconFile, _guiStyleToolbarButtonFont);
                    if (_isOn != _isOnNew)
                    {
                        _c.WriteFile = _isOnNew;
                    }
                }

                if (channel._bActive)
                {
                    _guiStyleToolbarButton.onNormal.textColor = _colorDefaultText;
                }
            }
            GUILayout.FlexibleSpace();
            // Pin buttons exist only in standalone mode. Pressing the active pin returns to None,
            // and pressing the other pin switches straight to it: "^" while pinned to Bottom gives
            // Top.
            if (Type == EConsoleWindowType.Standalone)
            {
                bool _isOn = false;
                _isOn = _pinMode == EConsoleWindowPinMode.Top;
                if (GUILayout.Toggle(_isOn, "^", _guiStyleToolbarButton) != _isOn)
                {
                    _pinMode = (_isOn) ? EConsoleWindowPinMode.None : EConsoleWindowPinMode.Top;
                }

                _isOn = _pinMode == EConsoleWindowPinMode.Bottom;
                if (GUILayout.Toggle(_isOn, "v", _guiStyleToolbarButton) != _isOn)
                {
                    _pinMode = (_isOn) ? EConsoleWindowPinMode.None : EConsoleWindowPinMode.Bottom;
                }
            }

            GUILayout.EndHorizontal();
            GUILayout.EndArea();
        }

        /// <summary>
        /// Draws the visible rows inside a scroll view and handles clicks once the loop has
        /// finished. A row is shown only if its channel exists and is active, and only if its
        /// type's filter is on. Log, Warning and Error follow their filters; any other type, such
        /// as Assert or Exception, is always shown when the channel is active.
        /// </summary>
        private void DrawPanelLogs(Rect rect)
        {
            GUILayout.BeginArea(rect);
            _v2ScrollPosLogs = GUILayout.BeginScrollView(_v2ScrollPosLogs);
            if (_logs != null)
            {
                bool _bIsOdd = true;
                ConsoleWindowChannel _channel = null;
                bool _bGuiLogItemIsVisible = false;

                ConsoleWindowLog _consoleWindowLog_clicked = null;

                foreach (ConsoleWindowLog log in _logs)
                {
                    CustomLog.LogItem logItem = log.LogItem;
                    if (logItem != null)
                    {
                        // The stripe parity advances for every non-null item, including hidden
                        // ones, so the striping follows positions in the full list, not among
                        // visible rows.
                        _bIsOdd = !_bIsOdd;
                        _channel = log.Channel;
                        if (_channel != null ? _channel._bActive : false)
                        {
                            switch (logItem.LogType)
                            {
                                case LogType.Log:
                                    _bGuiLogItemIsVisible = _channel._bShowLog;
                                    break;
                                case LogType.Warning:
                                    _bGuiLogItemIsVisible = _channel._bShowWarnings;
                                    break;
                                case LogType.Error:
                                    _bGuiLogItemIsVisible = _channel._bShowErrors;
                                    break;
                                default:
                                    _bGuiLogItemIsVisible = true;
                                    break;
                            }
                            if (_bGuiLogItemIsVisible)
                            {
                                if (_channel != null)
                                {
                                    _guiStyleLogItem.normal.textColor = _channel.Color;
                                }
                                // The selected row is found by reference. Only a click during this
                                // pass is recorded; the result is handled after the loop.
                                if (DrawLogItem((_bDisplayFrame ? "[" + logItem.Frame.ToString() + "] " : "") + log.ShortText, logItem.LogType, _bIsOdd, _logItemSelected == log))
                                {
                                    _consoleWindowLog_clicked = log;
                                }
                            }
                        }
                    }
                }
                // Resets the text colour that each visible row overwrote.
                _guiStyleLogItem.normal.textColor = Color.white;

                if (_consoleWindowLog_clicked != null)
                {
                    bool _bMouseDoubleClick = false;
                    // A double click is a second click on the same row within 300 ms of the
                    // previous click. Because the timestamp is updated on every click, clicks at
                    // 0, 200 and 450 ms on one row make the second and third both count as double
                    // clicks. A double click leaves the selection unchanged.
                    if (_consoleWindowLog_clicked == _logItemClicked)
                    {
                        TimeSpan _tsElapsed = TimeSpan.FromTicks(DateTime.Now.Ticks - _lTicksLastClick);

                        if (_tsElapsed.TotalMilliseconds < _iDoubleClickThresholdMS)
                        {
                            _bMouseDoubleClick = true;
                        }
                    }
                    _logItemClicked = _consoleWindowLog_clicked;
                    _lTicksLastClick = DateTime.Now.Ticks;

                    if (!_bMouseDoubleClick)
                    {
                        _logItemSelected = _consoleWindowLog_clicked;

                        // Releasing the hot and keyboard control drops focus from any control.
                        // Setting GUI.changed marks the frame as changed, which DrawFull checks in
                        // editor mode.
                        GUIUtility.hotControl = 0;
                        GUIUtility.keyboardControl = 0;

                        GUI.changed = true;
                    }
                }
            }
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }

        /// <summary>
        /// Detail text is drawn only in standalone mode and only when a row is selected. The label
        /// has a fixed width 48 pixels narrower than the panel, so word wrapping breaks lines at
        /// that width and long text grows vertically.
        /// </summary>
        private void DrawPanelLogDetail(Rect rect)
        {
            GUILayout.BeginArea(rect);
            if (_logItemSelected != null)
            {
                if (Type == EConsoleWindowType.Standalone)
                {
                    _v2ScrollPosLogDetails = GUILayout.BeginScrollView(_v2ScrollPosLogDetails);
                    GUILayout.Label(GetLogDetailText(_logItemSelected), _guiStyleLogDetail, GUILayout.Width(rect.width - 48));
                    GUILayout.EndScrollView();
                }
            }
            GUILayout.EndArea();
        }

        /// <summary>
        /// Builds: message, a blank line, "Frame: n", the channel line (empty if there is no
        /// channel), a blank line, then the stack trace. For example, message "Boom" at frame 120
        /// on channel "AI" gives "Boom\n\nFrame: 120\nChannel: AI\n\n" followed by the trace.
        /// </summary>
        private string GetLogDetailText(ConsoleWindowLog log)
        {
            CustomLog.LogItem logItem = log.LogItem;
            if (logItem == null)
            {
                return string.Empty;
            }
            string _sChannel = "";
            ConsoleWindowChannel _channel = log.Channel;
            if (_channel != null)
            {
                _sChannel = "Channel: " + _channel.Name;
            }
            return string.Format("{0}\n\nFrame: {1}\n{2}\n\n{3}", logItem.Message, logItem.Frame, _sChannel, logItem.StackTrace);
        }

        /// <summary>
        /// Stores the full 10-pixel hit rect but draws only a 2-pixel line starting 5 pixels below
        /// its top, which is the split line itself: rect y 120 puts the line at 125 = 0.5 × 250.
        /// </summary>
        private void DrawResizer(Rect rect)
        {
            _rectResizer = rect;
            GUILayout.BeginArea(new Rect(rect.position + (Vector2.up * _fHeightResizer), new Vector2(Position.width, 2)), _guiStyleResizer);
            GUILayout.EndArea();
        }

        /// <summary>
        /// Background priority is selected first, then odd or even. Error, Assert and Exception get
        /// the error icon, Warning the warning icon, Log the info icon, and anything else none.
        /// Returns true when the row button was clicked during this event.
        /// </summary>
        private bool DrawLogItem(string content, LogType logType, bool isOdd, bool isSelected)
        {
            _guiStyleLogItem.normal.background = (isSelected) ? _tex2DLogItemSelected : ((isOdd) ? _tex2DLogItemOdd : _tex2DLogItemEven);
            Texture2D _icon = null;
            switch (logType)
            {
                default:
                    _icon = null;
                    break;
                case LogType.Error:
                    _icon = _tex2DIconError;
                    break;
                case LogType.Assert:
                    _icon = _tex2DIconError;
                    break;
                case LogType.Exception:
                    _icon = _tex2DIconError;
                    break;
                case LogType.Warning:
                    _icon = _tex2DIconWarning;
                    break;
                case LogType.Log:
                    _icon = _tex2DIconInfo;
                    break;
            }
            return GUILayout.Button(new GUIContent(content, _icon), _guiStyleLogItem, GUILayout.ExpandWidth(true), GUILayout.Height(_iLogItemHeight));
        }

        /// <summary>
        /// A left mouse-down inside the splitter starts a drag, and any mouse-up ends it. Resize is
        /// called for every event, so while dragging, each event updates the ratio.
        /// </summary>
        private void ProcessEvents(Event e)
        {
            switch (e.type)
            {
                case EventType.MouseDown:
                    if (e.button == 0)
                    {
                        if (_rectResizer.Contains(e.mousePosition))
                        {
                            _bIsResizing = true;
                        }
                    }
                    break;
                case EventType.MouseUp:
                    _bIsResizing = false;
                    break;
            }
            Resize(e);
        }

        /// <summary>
        /// The ratio is the mouse's y divided by the window height, clamped. For example, with a
        /// height of 250, y 200 gives 0.8, while y 10 gives 0.04, which becomes 0.1.
        /// </summary>
        private void Resize(Event e)
        {
            if (_bIsResizing)
            {
                _fPanelSizeRatio = Mathf.Clamp(e.mousePosition.y / Position.height, 0.1f, 0.9f);
                Repaint();
            }
        }

        /// <summary>
        /// Sets the vertical scroll to 32 pixels times the number of logs, for example 50 logs give
        /// 1600. That is at least the height of all rows, since hidden rows take no space, so the
        /// view aims past the last row.
        /// </summary>
        private void ScrollToEnd()
        {
            _v2ScrollPosLogs.y = _iLogItemHeight * _logs.Count;
        }
    }
}
