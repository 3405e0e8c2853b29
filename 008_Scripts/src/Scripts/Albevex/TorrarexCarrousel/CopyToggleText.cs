/*
 * Switches between an original text and a copy of it as a toggle changes. The copy is taken once
 * in Start, so later edits to the original are not mirrored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.Albevex
{
    public class CopyToggleText : MonoBehaviour
    {
        [SerializeField]
        private Text _original;

        [SerializeField]
        private Text _clone;

        [SerializeField]
        private Toggle _toggle;

        void Start()
        {
            _clone.text = _original.text;
            this.OnValueChanged(_toggle.isOn);
        }

        public void OnValueChanged(bool value)
        {
            _original.enabled = !value;
            _clone.enabled = value;
        }
    }
}
