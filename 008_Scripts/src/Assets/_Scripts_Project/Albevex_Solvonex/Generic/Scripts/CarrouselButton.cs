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
			if ((Object)(object)_textGraphic != (Object)null)
			{
				((Graphic)_textGraphic).color = value;
			}
		}
	}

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
		if (!((Object)(object)_text == (Object)null))
		{
			if (value.StartsWith("C_TIER"))
			{
				((UILocalisedTextBase<Text>)_text).ID = value;
				((Behaviour)_text).enabled = true;
			}
			else
			{
				((UILocalisedTextBase<Text>)_text).Text = value;
				Object.Destroy(_text);
			}
		}
	}

	public void SetTarget(Transform t)
	{
		if ((Object)(object)_uiLink3DToTransform != (Object)null)
		{
			_uiLink3DToTransform.TransformTarget = t;
		}
	}

	public void SetSprite(Sprite sprite)
	{
		if ((Object)(object)_image != (Object)null)
		{
			_image.sprite = sprite;
			_image.preserveAspect = true;
		}
	}
}
