/*
 * Writes values into named shader properties of a single material: either the one assigned in the
 * Inspector, or one created from a prefab through MaterialHelper.Instantiate the first time any
 * setter runs. Each instance setter gets the material through MaterialIntern and passes it, with
 * the configured property name, to the matching static overload. That overload does nothing when
 * the name is empty, the material is null or the shader lacks the property. A material created
 * here is owned by this component and destroyed in OnDestroy or DestroyMaterial, and events
 * announce both its creation and its destruction.
 */
using UnityEngine;

namespace NordaVan.TCoreContent.TObject
{
    public class MaterialSetProperty : MonoBehaviour
    {
        /// <summary>
        /// Material to modify. If it is assigned in the Inspector it is used as it is and this
        /// component never destroys it, because _bOwnsMaterial stays false.
        /// </summary>
        [SerializeField]
        private Material _material;

        [Header("Create")]
        [SerializeField]
        private bool _bCreateFromPrefab = false;
        [SerializeField]
        private Material _materialPrefab;
        [SerializeField]
        private TCore.TUtilities.TTypes.TUnityEvents.MaterialArgumentEvent _onMaterialCreated;
        [SerializeField]
        private TCore.TUtilities.TTypes.TUnityEvents.MaterialArgumentEvent _onMaterialDestroyed;

        /// <summary>
        /// Only the color and texture names have defaults, so SetBuffer, SetFloat, SetInt and
        /// SetVector do nothing until a name is set here or through the matching property.
        /// </summary>
        [Header("Property names")]
        [SerializeField]
        private string _sBufferProperty;
        [SerializeField]
        private string _sColorProperty = "_Tint";
        [SerializeField]
        private string _sTextureProperty = "_MainTex";
        [SerializeField]
        private string _sFloatProperty;
        [SerializeField]
        private string _sIntProperty;
        [SerializeField]
        private string _sVectorProperty;

        /// <summary>
        /// Set only when MaterialIntern creates the material; it guards DestroyMaterial so that a
        /// material assigned in the Inspector is never destroyed.
        /// </summary>
        private bool _bOwnsMaterial = false;

        /// <summary>
        /// Creates the material only when none is set, creation is enabled and a prefab exists.
        /// Otherwise it returns _material, possibly null, which the static setters then ignore.
        /// </summary>
        private Material MaterialIntern
        {
            get
            {
                if (_material == null && _bCreateFromPrefab && _materialPrefab != null)
                {
                    _material = TCore.TUtilities.TStatic.MaterialHelper.Instantiate(_materialPrefab);
                    // HideAndDontSave keeps the runtime instance out of the hierarchy and out of
                    // saved scenes, and Unity does not unload it on its own, so it has to be
                    // destroyed explicitly as DestroyMaterial does.
                    _material.hideFlags |= HideFlags.HideAndDontSave;
                    _bOwnsMaterial = true;

                    if (_onMaterialCreated != null)
                    {
                        _onMaterialCreated.Invoke(_material);
                    }
                }
                return _material;
            }
        }

        /// <summary>
        /// Changing any property name only affects later Set calls; values already written under
        /// the old name stay on the material.
        /// </summary>
        public string BufferProperty
        {
            set
            {
                _sBufferProperty = value; 
            }
            get
            {
                return _sBufferProperty;
            }
        }
        public string ColorProperty
        {
            set
            {
                _sColorProperty = value;
            }
            get
            {
                return _sColorProperty;
            }
        }
        public string TextureProperty
        {
            set
            {
                _sTextureProperty = value;
            }
            get
            {
                return _sTextureProperty;
            }
        }
        public string FloatProperty
        {
            set
            {
                _sFloatProperty = value;
            }
            get
            {
                return _sFloatProperty;
            }
        }
        public string IntProperty
        {
            set
            {
                _sIntProperty = value;
            }
            get
            {
                return _sIntProperty;
            }
        }
        public string VectorProperty
        {
            set
            {
                _sVectorProperty = value;
            }
            get
            {
                return _sVectorProperty;
            }
        }

        private void OnDestroy()
        {
            DestroyMaterial();
        }

        /// <summary>
        /// Destroys only a material that this component created. Object.Destroy is deferred until
        /// after the current update loop, so listeners of _onMaterialDestroyed still receive a
        /// usable reference. The field is cleared afterwards, so the next setter call creates a
        /// fresh instance from the prefab.
        /// </summary>
        public void DestroyMaterial()
        {
            if (_material == null || !_bOwnsMaterial)
            {
                return;
            }

            Destroy(_material);
            _bOwnsMaterial = false;

            if (_onMaterialDestroyed != null)
            {
                _onMaterialDestroyed.Invoke(_material);
            }
            _material = null;
        }

        public void SetBuffer(ComputeBuffer value)
        {
            SetBuffer(MaterialIntern, value, _sBufferProperty);
        }
        /// <summary>
        /// Unlike the value-type setters, SetBuffer and SetTexture also return on a null value, so
        /// these methods cannot set a property to null.
        /// </summary>
        public static void SetBuffer(Material material, ComputeBuffer value, string propertyName)
        {
            if (value == null || string.IsNullOrEmpty(propertyName) || material == null || !material.HasProperty(propertyName))
            {
                return;
            }
            material.SetBuffer(propertyName, value);
        }

        public void SetColor(Color value)
        {
            SetColor(MaterialIntern, value, _sColorProperty);
        }
        public static void SetColor(Material material, Color value, string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || material == null || !material.HasProperty(propertyName))
            {
                return;
            }
            material.SetColor(propertyName, value);
        }

        public void SetFloat(float value)
        {
            SetFloat(MaterialIntern, value, _sFloatProperty);
        }
        public static void SetFloat(Material material, float value, string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || material == null || !material.HasProperty(propertyName))
            {
                return;
            }
            material.SetFloat(propertyName, value);
        }

        public void SetInt(int value)
        {
            SetInt(MaterialIntern, value, _sIntProperty);
        }
        public static void SetInt(Material material, int value, string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || material == null || !material.HasProperty(propertyName))
            {
                return;
            }
            material.SetInt(propertyName, value);
        }

        public void SetVector(Vector4 value)
        {
            SetVector(MaterialIntern, value, _sVectorProperty);
        }
        public static void SetVector(Material material, Vector4 value, string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || material == null || !material.HasProperty(propertyName))
            {
                return;
            }
            material.SetVector(propertyName, value);
        }

        public void SetTexture(Texture value)
        {
            SetTexture(MaterialIntern, value, _sTextureProperty);
        }
        public static void SetTexture(Material material, Texture value, string propertyName)
        {
            if (value == null || string.IsNullOrEmpty(propertyName) || material == null || !material.HasProperty(propertyName))
            {
                return;
            }
            material.SetTexture(propertyName, value);
        }

        /// <summary>
        /// Offset and scale are written under the texture property name, so they target the same
        /// texture slot as SetTexture.
        /// </summary>
        public void SetTextureOffset(Vector2 value)
        {
            SetTextureOffset(MaterialIntern, value, _sTextureProperty);
        }
        public static void SetTextureOffset(Material material, Vector2 value, string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || material == null || !material.HasProperty(propertyName))
            {
                return;
            }
            material.SetTextureOffset(propertyName, value);
        }

        public void SetTextureScale(Vector2 value)
        {
            SetTextureScale(MaterialIntern, value, _sTextureProperty);
        }
        public static void SetTextureScale(Material material, Vector2 value, string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || material == null || !material.HasProperty(propertyName))
            {
                return;
            }
            material.SetTextureScale(propertyName, value);
        }
    }
}
