/*
 * One row of the vertical selection widget: it shows a title in a Text component, colours it for
 * the active or inactive state, and forwards clicks through the Clicked event to its subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget
{
    public class VerticalSelectionWidgetUIItem : MonoBehaviour
    {
        #region Events

        public event Action<VerticalSelectionWidgetUIItem> Clicked;

        #endregion
        
        #region Fields

        [SerializeField]
        private Color _colorActive = Color.white;
        [SerializeField]
        private Color _colorInactive = Color.grey;

        [SerializeField]
        private Text _text;

        #endregion

        #region Properties

        public string Title
        {
            get
            {
                // Without an assigned Text there is no title to read, so null is returned.
                if (!_text)
                    return null;
                return _text.text;
            }
            set
            {
                if (_text)
                    _text.text = value;
            }
        }
        /// <summary>
        /// Write-only: the highlight exists only as the text colour, so nothing can be read back.
        /// </summary>
        public bool Active
        {
            set
            {
                if (_text == null)
                    return;
                
                _text.color = value ? _colorActive : _colorInactive;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Public entry point for a click; raises Clicked with this row.
        /// </summary>
        public void OnClicked()
        {
            Clicked?.Invoke(this);
        }

        #endregion
    }
}
