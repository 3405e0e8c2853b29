/*
 * Sets up an anchored label. Of several layout variants, only the one whose type matches _type is
 * kept active; it gets the front offset and a line length chosen from the screen aspect ratio, and
 * its canvas group is tied to the alpha binder. The alpha calculator and the 2D link are pointed
 * at _anchor. Text comes from up to two localization IDs, joined by a newline, and is pushed to
 * every variant on each language change or through SetText.
 */
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using NordaVan.TCoreUI.TUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SWLabel : MonoBehaviour
{
	public enum Type
	{
		StraightLeft,
		TopLeft,
		BottomLeft,
		StraightRight,
		TopRight,
		BottomRight
	}

	[Header("Data")]
	[SerializeField]
	private string _id1;
	[SerializeField]
	private string _id2;

	[SerializeField]
	private Transform _anchor;
	[SerializeField]
	private Type _type;
	[SerializeField]
	private int _frontOffset;

	[Header("Local references")]
	[SerializeField]
	private UILink2DToTransform _uiLink2DToTransform;
	[SerializeField]
	private UIAlphaCalculator _uiAlphaCalculator;
	[SerializeField]
	private UIAlphaCalculatorCanvasGroupBind _uiAlphaCalculatorCanvasGroupBind;
	[SerializeField]
	private SWLabelElement[] _typeGameObjects;
    [SerializeField]
    private int _lineLength = 300;
    [SerializeField]
    private int _lineLength4by3 = 300;

    /// <summary>
    /// Variant selection runs only here, so changing _type afterwards does not switch the visible
    /// variant.
    /// </summary>
    private void Awake()
    {
        SetActive(_type, _typeGameObjects, _uiAlphaCalculatorCanvasGroupBind, _frontOffset, GetLineLength());
        if (SingletonCSharp<LocalisationManager>.Instance != null)
        {
            SingletonCSharp<LocalisationManager>.Instance.LanguageChanged += HandleLanguageChanged;
            HandleLanguageChanged(SingletonCSharp<LocalisationManager>.Instance.Language);
        }
        if (_uiAlphaCalculator != null)
        {
            _uiAlphaCalculator._transformAnchor = _anchor;
        }
        if (_uiLink2DToTransform != null)
        {
            _uiLink2DToTransform.TransformTarget = _anchor;
        }
    }

    private void OnDestroy()
    {
        if (SingletonCSharp<LocalisationManager>.Instance != null)
        {
            SingletonCSharp<LocalisationManager>.Instance.LanguageChanged -= HandleLanguageChanged;
        }
    }

    public void SetText(string text)
    {
        foreach (SWLabelElement labelElement in _typeGameObjects)
        {
            labelElement.SetText(text);
        }
    }

    private void HandleLanguageChanged(LocalisationLanguage language)
    {
        // With both IDs empty the existing text is left as is, so text set through SetText is not
        // cleared by a language change.
        if (language == null || (string.IsNullOrEmpty(_id1) && string.IsNullOrEmpty(_id2)))
        {
            return;
        }
        string text = "";
        // Example: texts "Battery" and "Level" give "Battery\nLevel". An empty first ID gives just
        // "Level", and an empty second text gives just "Battery" with no newline.
        bool hasSecondText = !string.IsNullOrEmpty(language.GetText(_id2));
        if (!string.IsNullOrEmpty(_id1))
        {
            text += language.GetText(_id1);
            if (hasSecondText)
            {
                text += "\n";
            }
        }
        if (hasSecondText)
        {
            text += language.GetText(_id2);
        }
        // Every variant, active or not, receives the text.
        foreach (SWLabelElement labelElement in _typeGameObjects)
        {
            labelElement.SetText(text);
        }
    }

    /// <summary>
    /// Null entries are skipped. If several elements share the type, each one is shown and given
    /// the offset and length, and the canvas group binding ends up on the last of them.
    /// </summary>
    private void SetActive(Type type, SWLabelElement[] gos, UIAlphaCalculatorCanvasGroupBind uiAlphaCalculatorCanvasGroupBind, int offset, int length)
    {
        foreach (SWLabelElement labelElement in gos)
        {
            if (!(labelElement == null))
            {
                bool matchesType = labelElement.Type == type;
                labelElement.gameObject.SetActive(matchesType);
                if (matchesType)
                {
                    if (uiAlphaCalculatorCanvasGroupBind != null)
                    {
                        uiAlphaCalculatorCanvasGroupBind._uiCanvasGroup = labelElement.CanvasGroup;
                    }
                    labelElement.AddOffset(offset);
                    labelElement.SetLineLength(length);
                }
            }
        }
    }

    /// <summary>
    /// The aspect ratio is placed between 1.334 (4:3) and 1.778 (16:9) and clamped to 0..1, then
    /// blends from _lineLength4by3 to _lineLength. With values 300 and 400, a ratio halfway between
    /// gives 350, wider screens stay at 400 and narrower ones at 300. The int cast truncates any
    /// fraction.
    /// </summary>
    private int GetLineLength()
    {
        float aspectRatio = (float)Screen.width / (float)Screen.height;
        float t = Mathf.Clamp01(MathHelper.InverseLerp(1.334f, 1.778f, aspectRatio));
        return (int)Mathf.Lerp(_lineLength4by3, _lineLength, t);
    }
}
