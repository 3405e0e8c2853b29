/*
 * On Awake, adds this object's animator to the HighlightCircleController found by
 * FindObjectOfType, and removes it on destroy; if no controller is found, both steps do nothing.
 */
using UnityEngine;

public class HighlightCircleItem : MonoBehaviour
{
	[SerializeField]
	private Animator _animator;

	private HighlightCircleController _controller;

	private void Awake()
	{
		_controller = Object.FindObjectOfType<HighlightCircleController>();
		RegisterItem();
	}

	private void OnDestroy()
	{
		UnregisterItem();
	}

	private void RegisterItem()
	{
		if (_controller != null)
		{
			_controller.Register(_animator);
		}
	}

	private void UnregisterItem()
	{
		if (_controller != null)
		{
			_controller.Unregister(_animator);
		}
	}
}
