/*
 * A display row for one entry in an update list. Callers push values in through write-only
 * properties, and each setter writes straight into its serialized UI element. Most setters do
 * nothing when their element is unassigned, so a row prefab may leave some fields out.
 */
namespace NordaVan.Albevex
{
    using TCore.TUtilities;
    using TCoreContent.TUtilities.TLocalisation.TUI;
    using UnityEngine;
    using UnityEngine.UI;



    public class UIUpdateListItem : MonoBehaviour
    {
        #region private members

        [SerializeField] private Text _textPath;
        [SerializeField] private Text _textFileStatus;
        [SerializeField] private Text _textFileSize;
        [SerializeField] private UILocalisedText _textFileSizeUnit;
        [SerializeField] private UILocalisedText _textStatus;
        [SerializeField] private Text _textDateChanged;
        [SerializeField] private GameObject _goWorkingIndicator;
        [SerializeField] private Image _background;
        #endregion private members

        #region public attributes

        /// <summary>
        /// This is the only property that can be read back, so it is how a caller finds the row
        /// again.
        /// </summary>
        public string ID { get; set; }

        public float Progress { set { } }

        public bool Active
        {
            set => _goWorkingIndicator.SetActive(value);
        }

        public string Path
        {
            set
            {
                if (_textPath != null)
                {
                    _textPath.text = value;
                }
            }
        }

        public string IconFileStatus
        {
            set
            {
                if (_textFileStatus != null)
                {
                    _textFileStatus.text = value;
                }
            }
        }

        public string Status
        {
            set
            {
                if (_textStatus != null)
                {
                    _textStatus.ID = value;
                    // A null status hides the localized status text; any non-null ID shows it.
                    _textStatus.gameObject.SetActive(value != null);
                }
            }
        }

        public Color ColorBackground
        {
            set
            {
                if (_background != null)
                {
                    _background.color = value;
                }
            }
        }

        public long FileSize
        {
            set
            {
                // Both elements are needed because one call returns both the number text and the
                // unit.
                if (_textFileSize != null && _textFileSizeUnit != null )
                {
                    // GetFormattedString returns the formatted number and, through textID, the
                    // localisation ID of its unit, which goes to the separate unit label.
                    _textFileSize.text = Albevex.FileSize.GetFormattedString(value, 1, out string textID);
                    _textFileSizeUnit.ID = textID;
                }
            }
        }

        public string DateChanged
        {
            set
            {
                if (_textDateChanged != null)
                {

                    _textDateChanged.text = value;
                }
            }
        }
        #endregion public attributes
    }
}
