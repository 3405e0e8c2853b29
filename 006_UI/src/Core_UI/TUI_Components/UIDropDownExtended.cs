using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NordaVan.TCoreUI.TUI.TComponents
{
    [AddComponentMenu("UI/NordaVan/UIDropDownExtended")]
    public class UIDropDownExtended : Dropdown
    {
        [Serializable]
        public enum DropdownItemSorting
        {
            None,
            Ascending,
            Descending
        }
        public event System.Action SortingChanged;

        [SerializeField] private Button _uiBtnNext;
        [SerializeField] private Button _uiBtnPrev;
        [SerializeField] private DropdownItemSorting _sorting;
        public Button ButtonNext { get { return _uiBtnNext; } set { _uiBtnNext = value; } }
        public Button ButtonPrev { get { return _uiBtnPrev; } set { _uiBtnPrev = value; } }
        public DropdownItemSorting Sorting { get { return _sorting; } set { _sorting = value; } }

        private GameObject _goDropdown;
        private GameObject _goBlocker;

        protected override void Awake()
        {
            base.Awake();
            // Handle input changes for this version of Unity's dropdown.
            onValueChanged.AddListener(HandleValueChanged);
            // Handle prev and next button arrows.
            if (_uiBtnNext != null)
            {
                _uiBtnNext.onClick.AddListener(HandleBtnNext);
            }
            if (_uiBtnPrev != null)
            {
                _uiBtnPrev.onClick.AddListener(HandleBtnPrev);
            }
        }
        /// <summary>
        /// Keeps the arrows in step with the selection. Next is on only below the last index, so
        /// with 3 options and value 2 it is off; with no options Count - 1 is -1 and it is always
        /// off.
        /// </summary>
        private void HandleValueChanged(int value)
        {
            if (_uiBtnNext != null)
            {
                _uiBtnNext.interactable = value < options.Count - 1;
            }
            if (_uiBtnPrev != null)
            {
                _uiBtnPrev.interactable = value > 0;
            }
        }
        /// <summary>
        /// The value setter raises onValueChanged when the value actually changes, which refreshes
        /// both arrows.
        /// </summary>
        private void HandleBtnPrev()
        {
            value--;
        }
        private void HandleBtnNext()
        {
            value++;
        }
        
        public void ClearOptionsExtended()
        {
            ClearOptions();
            HandleValueChanged(this.value);
        }
        /// <summary>
        /// AddOptions does not raise onValueChanged, so the arrows are refreshed by hand to reflect
        /// the new option count.
        /// </summary>
        public void AddOptionsExtended(List<Dropdown.OptionData> options)
        {
            AddOptions(options);
            HandleValueChanged(this.value);
            SortOptions();
        }
        public void AddOptionsExtended(List<Sprite> options)
        {
            AddOptions(options);
            HandleValueChanged(this.value);
            SortOptions();
        }
        public void AddOptionsExtended(List<string> options)
        {
            AddOptions(options);
            HandleValueChanged(this.value);
            SortOptions();
        }

        /// <summary>
        /// Sorting reorders the list but leaves the selected index alone, so the shown caption has
        /// to be refreshed. With no sorting set it returns before refreshing and never raises
        /// SortingChanged.
        /// </summary>
        private void SortOptions()
        {
            switch (_sorting)
            {
                case DropdownItemSorting.Ascending:
                    options.Sort((a, b) => a.text.CompareTo(b.text));
                        break;
                case DropdownItemSorting.Descending:
                    options.Sort((a, b) => b.text.CompareTo(a.text));
                    break;
                default:
                    return;
            }
            RefreshShownValue();
            SortingChanged?.Invoke();
        }

        protected override void OnDisable()
        {
            // the base dropdown is a bit messed up. 
            // when hidden, it starts a coroutine to clean itself up. This causes it to linger/persist.
            // if the dropdown is re-enabled in the same frame as its cleanup coroutine is still running,
            // it'll clean up itself upon being restablished, and soft-lock.
            // this hides it with no coroutine, though it should never be in that position to begin with.
            HideNoCoroutine();
            base.OnDisable();
        }
        /// <summary>
        /// Destroys the cached list and blocker right away instead of waiting on the base class's
        /// delayed cleanup. The caches are cleared so a second call does nothing.
        /// </summary>
        private void HideNoCoroutine()
        {
            if (_goDropdown != null)
            {
                DestroyDropdownList(_goDropdown);
            }

            if (_goBlocker != null)
            {
                DestroyBlocker(_goBlocker);
            }

            _goBlocker = null;
            _goDropdown = null;

            Select();
        }
        // these two cache the created GameObjects locally for direct destruction.
        protected override GameObject CreateBlocker(Canvas rootCanvas)
        {
            _goBlocker = base.CreateBlocker(rootCanvas);
            return _goBlocker;
        }
        protected override GameObject CreateDropdownList(GameObject template)
        {
            _goDropdown = base.CreateDropdownList(template);
            return _goDropdown;
        }
    }
}
