/*
 * Swaps one material slot of this object's renderer between an off material and a private copy of
 * the on material. While on, it scrolls that copy's texture offset every frame. Active is
 * three-state. Start switches it to True only if nothing set it earlier. Setting Active also
 * enables or disables the component, so LateUpdate runs only while on.
 */
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;

public class Machine_Animation_ScrollUVs : MonoBehaviour
{
	[SerializeField]
	private Material _materialOn;

	[SerializeField]
	private Material _materialOff;

	[SerializeField]
	private int materialIndex;

	[SerializeField]
	private Vector2 uvAnimationRate = new Vector2(1f, 0f);

	[SerializeField]
	private string textureName = "_MainTex";

	/// <summary>
	/// Holds int.MaxValue until MaterialOnInstance first builds the copy and resolves textureName
	/// to a property ID.
	/// </summary>
	private int _shaderProperty = int.MaxValue;

	private Vector2 _uvOffset = Vector2.zero;

	private Renderer _renderer;

	private BoolEnum _active = BoolEnum.Unset;

	private Material _materialOnInstance;

	public BoolEnum Active
	{
		get
		{
			return _active;
		}
		set
		{
			// Repeated assignments of the same state are ignored, so the renderer is touched only
			// on real changes.
			if (value == _active)
			{
				return;
			}
			_active = value;
			switch (_active)
			{
			case BoolEnum.False:
				MaterialRenderer = _materialOff;
				break;
			case BoolEnum.True:
				MaterialRenderer = MaterialOnInstance;
				break;
			}
			// Setting Unset leaves the current material in place but still disables the component.
			base.enabled = _active == BoolEnum.True;
		}
	}

	private Material MaterialOnInstance
	{
		get
		{
			if (_materialOnInstance == null && _materialOn != null)
			{
				// Animates a new copy of the on material rather than the shared asset. Its
				// existing texture offset becomes the starting point for the scroll.
				_materialOnInstance = new Material(_materialOn);
				_shaderProperty = Shader.PropertyToID(textureName);
				if (_materialOnInstance != null)
				{
					_uvOffset = _materialOnInstance.GetTextureOffset(_shaderProperty);
				}
			}
			return _materialOnInstance;
		}
	}

	private Material MaterialRenderer
	{
		set
		{
			if (_renderer == null)
			{
				_renderer = GetComponent<Renderer>();
			}
			if (_renderer == null || materialIndex < 0 || materialIndex >= _renderer.sharedMaterials.Length)
			{
				Debug.LogWarning("[Machine_Animation_ScrollUVs.MaterialRenderer] Invalid. name: " + name);
				return;
			}
			// sharedMaterials hands back an array that must be assigned back for the slot change
			// to take effect on the renderer.
			Material[] sharedMaterials = _renderer.sharedMaterials;
			sharedMaterials[materialIndex] = value;
			_renderer.sharedMaterials = sharedMaterials;
		}
	}

	private void Start()
	{
		if (Active == BoolEnum.Unset)
		{
			Active = BoolEnum.True;
		}
	}

	private void LateUpdate()
	{
		if (Active == BoolEnum.True && _materialOnInstance != null)
		{
			// Clamps the frame time to 0.03 s so a long frame cannot jump the texture. For
			// example, with rate (1, 0) a 0.1 s frame advances the offset by only 0.03.
			_uvOffset += uvAnimationRate * Mathf.Min(Time.deltaTime, 0.03f);
			_materialOnInstance.SetTextureOffset(_shaderProperty, _uvOffset);
		}
	}
}
