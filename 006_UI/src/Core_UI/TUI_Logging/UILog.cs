/*
 * Keeps a bounded queue of timestamped text lines and draws them with IMGUI over a full-screen
 * translucent box while shown. Log adds entries; Update toggles visibility when the toggle key is
 * released and expires the oldest entry once it outlives the display time; OnGUI lists the entries
 * oldest first. The queue and the background texture are created lazily on first use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NordaVan.TCore.TUtilities;

namespace NordaVan.TCoreUI.TUI.TLog
{
    public struct LogEntry
    {
        public string _sText;
        public float _fTimeAdded;

        public LogEntry(string text, float timeAdded)
        {
            _sText = text;
            _fTimeAdded = timeAdded;
        }
    }

    public class UILog : SingletonMonoBehaviourNullablePersistent<UILog>
    {
        public KeyCode _keyCodeToggleLog = KeyCode.BackQuote;
        public int _iLogLength = 32;
        public float _fLogDisplayTime;
        public Color _colorText = Color.white;
        public Color _colorBackground = new Color(0, 0, 0, 0.5f);
        public bool _bShowLog;
        public bool ShowLog { get { return _bShowLog; } set { _bShowLog = value; } }

        Queue<LogEntry> _queueText;
        /// <summary>
        /// Created on first access, so Log works even before Awake has run.
        /// </summary>
        Queue<LogEntry> QueueText { get { if (_queueText == null) { _queueText = new Queue<LogEntry>(); } return _queueText; } }

        Texture2D _tex2DBackground;
        Texture2D Background
        {
            get
            {
                if (_tex2DBackground == null)
                {
                    // Built once and cached, so later changes to _colorBackground are not picked
                    // up.
                    _tex2DBackground = new Texture2D(2, 2);
                    Color[] arr = _tex2DBackground.GetPixels();
                    for (int i = 0; i < arr.Length; i++)
                    {
                        arr[i] = _colorBackground;
                    }
                    _tex2DBackground.SetPixels(arr);
                    _tex2DBackground.Apply();
                }

                return _tex2DBackground;
            }
        }
        void Awake()
        {
            SingletonMonoBehaviourHelper.IsValidSingleton(SingletonMonoBehaviourNullablePersistent<UILog>.Instance, this);
        }

        void Update()
        {
            if (Input.GetKeyUp(_keyCodeToggleLog))
            {
                ToggleShow();
            }

            if (QueueText.Count == 0)
            {
                return;
            }

            // A display time of zero or less keeps entries until Log pushes them out; otherwise at
            // most one entry expires per frame.
            if (_fLogDisplayTime > 0)
            {
                if (Time.time - QueueText.Peek()._fTimeAdded > _fLogDisplayTime)
                {
                    QueueText.Dequeue();
                }
            }
        }

        public void Log(string s)
        {
            // Trimming happens before the enqueue, so the queue can reach _iLogLength + 1 entries:
            // with 32, a full queue of 33 drops one, then grows back to 33.
            while (QueueText.Count > _iLogLength)
            {
                QueueText.Dequeue();
            }
            QueueText.Enqueue(new LogEntry(s, Time.time));
        }
        public void ToggleShow()
        {
            ShowLog = !ShowLog;
        }

        void OnGUI()
        {
            if (!ShowLog)
            {
                return;
            }

            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), Background);

            // The previous color is restored after drawing so later IMGUI calls are not tinted.
            Color colorOld = GUI.color;
            GUI.color = _colorText;
            foreach (LogEntry li in QueueText)
            {
                GUILayout.Label("[" + li._fTimeAdded + "] " + li._sText);
            }
            GUI.color = colorOld;
        }
    }
}
