/*
 * Creates its material from Shader on the first rendered frame that has both a shader and a
 * camera, and writes the depth range into it before every blit. Setting a different Shader
 * destroys the material so the next frame rebuilds it. OnDestroy releases the material.
 */
namespace NordaVan.TCore.TShader.TImageEffects.TDepth
{
    using UnityEngine;

    /// <summary>
    /// Image effect of the depth camera in DepthCamera's ImageEffectShader mode: renders the camera's depth through Shader,
    /// mapped linearly from DepthMin to DepthMax.
    /// </summary>
    public class DepthRenderShader : MonoBehaviour
    {
        #region Fields

        private Camera _renderCamera;
        private Shader _shader;
        private Material _material;
        private float _fDepthMin;
        /// <summary>
        /// The range defaults to 0..1. Each frame, DepthMin and DepthMax reach the shader as
        /// _DepthMin and _DepthMax.
        /// </summary>
        private float _fDepthMax = 1.0f;

        #endregion

        #region Properties

        public Camera RenderCamera
        {
            get { return _renderCamera; }
            set { _renderCamera = value; }
        }

        public Shader Shader
        {
            get { return _shader; }
            set
            {
                // Assigning the same shader keeps the existing material instead of rebuilding it.
                if (_shader == value)
                {
                    return;
                }

                _shader = value;
                DestroyMaterial();
            }
        }

        public float DepthMin
        {
            get { return _fDepthMin; }
            set { _fDepthMin = value; }
        }

        public float DepthMax
        {
            get { return _fDepthMax; }
            set { _fDepthMax = value; }
        }

        #endregion

        #region MonoBehaviour

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (_shader == null || _renderCamera == null)
            {
                // Without a shader or a camera, the image is copied through unchanged, so the
                // camera output still reaches the destination.
                Graphics.Blit(source, destination);
                return;
            }

            if (_material == null)
            {
                _material = new Material(_shader);
                // HideAndDontSave keeps the material out of the hierarchy and out of saved scenes.
                // Unity does not unload such objects by itself, so DestroyMaterial has to release
                // it.
                _material.hideFlags = HideFlags.HideAndDontSave;
            }

            _material.SetFloat("_DepthMin", _fDepthMin);
            _material.SetFloat("_DepthMax", _fDepthMax);
            Graphics.Blit(source, destination, _material);
        }

        private void OnDestroy()
        {
            DestroyMaterial();
        }

        #endregion

        #region Methods

        private void DestroyMaterial()
        {
            if (_material != null)
            {
                Destroy(_material);
            }

            // The field is cleared even when no material existed, so OnRenderImage always sees
            // null after a shader change and builds a new one.
            _material = null;
        }

        #endregion
    }
}
