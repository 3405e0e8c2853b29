/*
 * One layout variant of an SWLabel, picked by its Type, that applies the text, line length and
 * offset handed down by SWLabel to its own UI references; each setter skips a reference that is
 * not assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SWLabelElement : MonoBehaviour
{
    [SerializeField]
    private SWLabel.Type _type;
    [SerializeField]
    private CanvasGroup _canvasGroup;
    [SerializeField]
    private LayoutElement _layoutLine;
    [SerializeField]
    private Text _text;
    [SerializeField]
    private LayoutElement _offset;
    [SerializeField]
    private float _additionalLineLength;

    private RectTransform _rtText;

    private Canvas _canvas;

    public SWLabel.Type Type
    {
        get
        {
            return _type;
        }
    }

    public CanvasGroup CanvasGroup
    {
        get
        {
            return _canvasGroup;
        }
    }

    /// <summary>
    /// The line's minimum width is the requested length minus _additionalLineLength, so 300 with 40
    /// gives 260.
    /// </summary>
    public void SetLineLength(float length)
    {
        if (!(_layoutLine == null))
        {
            _layoutLine.minWidth = length - _additionalLineLength;
        }
    }

    public void SetText(string text)
    {
        if (!(_text == null))
        {
            _text.text = text;
        }
    }

    public void AddOffset(int offset)
    {
        if (_offset != null)
        {
            _offset.minWidth = offset;
        }
    }
}
