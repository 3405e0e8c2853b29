/*
 * Reads and writes a single float on a Material through a shader property ID. The base setter uses
 * a float property, and the color variant stores the value in the alpha channel of a color
 * property. ScriptableObject wrappers hold the property name, build the matching setter on first
 * access to Setter, and cache it.
 */
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
	public class MaterialFloatSetter
	{
		public string PropertyName { get; set; }
		/// <summary>
		/// Set and Get use only this ID; PropertyName is kept alongside but never read here.
		/// </summary>
		public int PropertyHash { get; set; }

		public virtual void Set(Material material, float value)
		{
			if (material == null)
			{
				return;
			}

			material.SetFloat(PropertyHash, value);
		}

		public virtual float Get(Material material)
		{
			if (material == null)
			{
				// Falls back to 1 when the material is missing or does not have the property.
				return 1.0f;
			}
			if (!material.HasProperty(PropertyHash))
			{
				return 1.0f;
			}
			return material.GetFloat(PropertyHash);
		}
	}

	public abstract class SOMaterialFloatSetter : ScriptableObject
	{
		[SerializeField]
		protected Shader _shader;
		[SerializeField]
		protected string _propertyName;

		protected MaterialFloatSetter _setter;

		protected abstract MaterialFloatSetter GetSetter();

		public Shader Shader { get { return _shader; } }
		public MaterialFloatSetter Setter
		{
			get
			{
				// When _propertyName is empty, GetSetter returns null, so nothing is cached and
				// every access retries. Once a setter is cached, later edits to _propertyName are
				// not picked up.
				if (_setter == null)
				{
					_setter = GetSetter();
				}
				return _setter;
			}
		}
	}

	public class SOMaterialFloatSetterDefault : SOMaterialFloatSetter
	{
		protected override MaterialFloatSetter GetSetter()
		{
			if (string.IsNullOrEmpty(_propertyName))
			{
				return null;
			}

			return new MaterialFloatSetter()
			{
				PropertyName = _propertyName,
				PropertyHash = Shader.PropertyToID(_propertyName)
			};
		}
	}

	public class MaterialFloatToColorPropertySetter : MaterialFloatSetter
	{
		public override void Set(Material material, float value)
		{
			if (material == null)
			{
				return;
			}

			// Read-modify-write keeps RGB. For example, a color (1, 0, 0, 1) with value 0.5
			// becomes (1, 0, 0, 0.5).
			Color s = material.GetColor(PropertyHash);
			s.a = value;
			material.SetColor(PropertyHash, s);
		}

		public override float Get(Material material)
		{
			if (material == null)
			{
				// This default is 0, unlike the base's 1, and there is no HasProperty check before
				// reading.
				return 0.0f;
			}
			return material.GetColor(PropertyHash).a;
		}
	}

	public class SOMaterialFloatToColorPropertySetter : SOMaterialFloatSetter
	{
		protected override MaterialFloatSetter GetSetter()
		{
			if (string.IsNullOrEmpty(_propertyName))
			{
				return null;
			}

			return new MaterialFloatToColorPropertySetter()
			{
				PropertyName = _propertyName,
				PropertyHash = Shader.PropertyToID(_propertyName)
			};
		}
	}
}
