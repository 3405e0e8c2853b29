/*
 * Adds hover highlighting and click reporting for link tags in a TextMeshProUGUI. LateUpdate
 * hit-tests the mouse each frame. When the hovered link index changes, it restores the previous
 * link's saved color and tints the new link, keeping the color it replaced. A click finds the link
 * under the mouse and raises _linkClicked with that link's ID. Hit tests use the canvas camera
 * only for ScreenSpaceCamera canvases and otherwise pass null, as used for overlay canvases.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.EventSystems;

using NordaVan.TCore.TUtilities.TTypes;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

#region Namespace
namespace NordaVan.TMP
{
    #region TMPLinkHandler

    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TMPLinkHandler : MonoBehaviour, IPointerClickHandler
    {
        #region Private Variables

        TextMeshProUGUI _textMeshPro;
        Canvas _canvas;

        [HeaderAttribute("Link Hover Highlight")]
        [SerializeField]
        bool _changeColorOnHover = true;
        [SerializeField]
        Color32 _hoverColor;
        [SerializeField]
        TCoreUI.TUI.SOUIColorScheme _hoverColorPreset;

        /// <summary>
        /// -1 means no link is hovered; _colorBak holds the color the hovered link had before
        /// tinting.
        /// </summary>
        int _currentLink = -1;
        Color32? _colorBak;
        #endregion

        #region Public Variables

        [HeaderAttribute("Link Select")]
        [SerializeField]
        public StringArgumentEvent _linkClicked;

        public Color HoverColor { get => _hoverColor; set => _hoverColor = value; }

        #endregion

        #region Delegated Properties

        Camera Camera => _canvas == null ? null : (_canvas.renderMode == RenderMode.ScreenSpaceCamera ? _canvas.worldCamera : null);

        #endregion

        #region Methods

        #region Unity Callback Methods

        void Awake() {
            _textMeshPro = GetComponent<TextMeshProUGUI>();
            if (_textMeshPro == null) {
                TCore.TUtilities.TStatic.ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this);
                return;
            }
            _canvas = _textMeshPro.canvas;
            // A preset replaces the inspector hover color once, at Awake.
            if (_changeColorOnHover && _hoverColorPreset != null)
                _hoverColor = _hoverColorPreset.ColorSelectableHighlight;
        }

        // Check if Mouse intersects any link. If so, apply the hover color.
        void LateUpdate() {
            if (!_changeColorOnHover || _textMeshPro == null || _textMeshPro.textInfo.linkInfo == null || _textMeshPro.textInfo.linkInfo.Length == 0) return;
            // The link search runs only while the mouse is over the text's rect; otherwise the
            // result is -1.
            int currentLink = TMP_TextUtilities.IsIntersectingRectTransform(_textMeshPro.rectTransform, Input.mousePosition, Camera) ? TMP_TextUtilities.FindIntersectingLink(_textMeshPro, Input.mousePosition, Camera) : -1;
            if (currentLink != _currentLink) {
                if (_currentLink >= 0) {
                    // Restores one saved color to every visible character of the old link.
                    SetLinkColor(_currentLink, _colorBak.Value);
                }
                _currentLink = currentLink;
                if (_currentLink >= 0) {
                    _colorBak = SetLinkColor(_currentLink, _hoverColor);
                }
            }
        }

        /// <summary>
        /// Returns null and changes nothing for an index outside linkInfo. Otherwise it tints all
        /// four quad vertices of each visible character, skipping invisible ones such as spaces. It
        /// returns the first vertex color of the link's first character as it was before any write,
        /// then pushes the edited colors to the mesh.
        /// </summary>
        Color32? SetLinkColor(int linkIndex, Color32 color) {
            if (linkIndex < 0 || linkIndex >= _textMeshPro.textInfo.linkInfo.Length)
                return null;
            TMP_LinkInfo linkInfo = _textMeshPro.textInfo.linkInfo[linkIndex];
            Color32? colorBak = null;
            for (int i = 0; i < linkInfo.linkTextLength; i++) {
                int characterIndex = linkInfo.linkTextfirstCharacterIndex + i;
                TMP_CharacterInfo characterInfo = _textMeshPro.textInfo.characterInfo[characterIndex];
                int meshIndex = characterInfo.materialReferenceIndex;
                int vertexIndex = characterInfo.vertexIndex;
                Color32[] colors = _textMeshPro.textInfo.meshInfo[meshIndex].colors32;
                if (!colorBak.HasValue)
                    colorBak = colors[vertexIndex];
                if (characterInfo.isVisible)
                    colors[vertexIndex + 0] =
                    colors[vertexIndex + 1] =
                    colors[vertexIndex + 2] =
                    colors[vertexIndex + 3] = color;
            }
            _textMeshPro.UpdateVertexData(TMP_VertexDataUpdateFlags.All);
            return colorBak;
        }

        #endregion

        public void OnPointerClick(PointerEventData eventData) {
            // Without an event object, the hit test is skipped.
            if (_linkClicked == null) return;
            // Uses the current mouse position rather than eventData; -1 means no link was hit.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(_textMeshPro, Input.mousePosition, Camera);
            if (linkIndex != -1) {
                var li = _textMeshPro.textInfo.linkInfo[linkIndex];
                _linkClicked.Invoke(li.GetLinkID());
                Debug.Log("[TMPLinkHandler.OnPointerClick] id: " + li.GetLinkID());
            }
        }
        #endregion
    }

    #endregion
}
#endregion
