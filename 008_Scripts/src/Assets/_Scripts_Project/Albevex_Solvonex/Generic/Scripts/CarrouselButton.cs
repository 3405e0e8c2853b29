/*
 * Acts as a carousel entry that fires onClick only when a press is released with no drag in
 * between, tinting its text with the highlight colour while pressed. Its setters place the label
 * text or localisation ID, the sprite and the 3D transform the button is linked to.
 */
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using NordaVan.TCoreUI.TUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CarrouselButton : MonoBehaviour, IDragHandler, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField]
	private UILocalisedText _text;

	[SerializeField]
	private Graphic _textGraphic;

	[SerializeField]
	private Color _normalColor;

	[SerializeField]
	private Color _highlightColor;

	[SerializeField]
	private UILink3DToTransform _uiLink3DToTransform;

	[SerializeField]
	private Image _image;

	private bool _validClick;

	public UnityEvent onClick;

	private Color TextColor
	{
		set
		{
			if (_textGraphic != null)
			{
				_textGraphic.color = value;
			}
		}
	}

	/// <summary>
	/// Any drag between down and up cancels the pending click and restores the normal colour, so
	/// swiping the carousel never triggers a button.
	/// </summary>
	public void OnDrag(PointerEventData data)
	{
		_validClick = false;
		TextColor = _normalColor;
	}

	public void OnPointerDown(PointerEventData data)
	{
		_validClick = true;
		TextColor = _highlightColor;
	}

	public void OnPointerUp(PointerEventData data)
	{
		if (_validClick && onClick != null)
		{
			onClick.Invoke();
		}
		_validClick = false;
		TextColor = _normalColor;
	}

	public void SetTextOrID(string value)
	{
		if (_text != null)
		{
			// Values starting with "C_TIER" go to the localised text as an ID. Any other value is
			// written as literal text, and then the UILocalisedText component is destroyed. Once
			// that destruction completes, later calls see _text as null and do nothing.
			if (value.StartsWith("C_TIER"))
			{
				_text.ID = value;
				_text.enabled = true;
			}
			else
			{
				_text.Text = value;
				Object.Destroy(_text);
			}
		}
	}

	public void SetTarget(Transform t)
	{
		if (_uiLink3DToTransform != null)
		{
			_uiLink3DToTransform.TransformTarget = t;
		}
	}

	public void SetSprite(Sprite sprite)
	{
		if (_image != null)
		{
			_image.sprite = sprite;
			_image.preserveAspect = true;
		}
	}
}
