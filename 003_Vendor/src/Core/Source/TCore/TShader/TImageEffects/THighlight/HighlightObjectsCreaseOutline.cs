using NordaVan.TCore.TUtilities.TStatic;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NordaVan.TCore.TShader.TImageEffects.THighlight
{
    /// <summary> Used to highlight the Game Object. </summary>
    [RequireComponent(typeof(Camera))]
    public class HighlightObjectsCreaseOutline : HighlightObjects
    {
        #region --Constants--

        /// <summary>
        /// Full viewport rect for the helper camera, so it renders the whole temporary targets
        /// whatever rect the source camera uses.
        /// </summary>
        private readonly Rect RectFullscreen = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

        #endregion


        #region --Types--

        /// <summary> How the sharp edges of outlines are rendered. </summary>
        public enum ECreaseOutlineMode
        {
            /// <summary> Sharp edge outline will only be drawn when overlaped with scene game objects from camera stand point. </summary>
            Occluded,
            /// <summary> Sharp edge outline will be rendered regardless of occluded or not. </summary>
            NotOccluded,
        }

        /// <summary>
        /// One highlighted object. The Renderer is looked up once, here. The two Bak flags hold the
        /// state that BackupGameObject changes and RestoreGameObjects puts back each frame.
        /// </summary>
        private class HighlightObjectsCreaseOutlineItem
        {
            public Renderer Renderer { get; private set; }
            public int SelectedMaterialsMask { get; private set; }
            public GameObject GameObject { get; private set; }
            public bool RendererEnabledBak { get; set; }
            public bool GameObjectActiveBak { get; set; }

            public HighlightObjectsCreaseOutlineItem(GameObject go, int selectedMaterialsMask)
            {
                GameObject = go;
                SelectedMaterialsMask = selectedMaterialsMask;
                Renderer = go.GetComponent<Renderer>();
            }
        }

        #endregion


        #region --Fields--
        #pragma warning disable 0414

        // Global properties.
        [SerializeField] private bool _bRenderInactiveGameObjects = false;
        /// <summary>
        /// These flags let hidden objects still be outlined. They are switched on only for the
        /// effect's own render and then returned to their previous state.
        /// </summary>
        [SerializeField] private bool _bRenderDisabledRenderers = false;

        // Outline properties.
        [SerializeField] private ECreaseOutlineMode _eCreaseOutlineMode = ECreaseOutlineMode.Occluded;
        [SerializeField] private Color      _colorOutlineCrease = new Color(0.101960786f, 0.556862772f, 0.827451f, 1.0f);
        [SerializeField] private float      _fCreaseIntensity = 2.0f;
        [SerializeField] private int        _iCreaseSoftness = 2;
        [SerializeField] private float      _fCreaseSpread = 1.0f;
        /// <summary>
        /// Kept within 0..31 because it is used as a shift in 1 &lt;&lt; layer to build a 32-bit
        /// culling mask.
        /// </summary>
        [SerializeField] [Range(0, 31)] private int _iHighlightedLayer = 31;
        [SerializeField] private bool       _bAdditiveCrease = false;

        // Shaders.
        [Header("Reference shaders to include in build")]
        [SerializeField] private Shader     _shaderBlur = null;
        private Material                    _materialBlur = null;

        [SerializeField] private Shader     _shaderDepthFetch = null;
        private Material                    _materialDepthFetch = null;

        [SerializeField] private Shader     _shaderCreaseApply = null;
        private Material                    _materialCreaseApply = null;

        [SerializeField] private Shader     _shaderRenderDepth = null;

        // Misc.
        private RenderTexture       _highLightDepthTex;
        private RenderTexture       _sceneDepthTex;
        private Camera              _cameraTmp;

        private List<HighlightObjectsCreaseOutlineItem> _items = new List<HighlightObjectsCreaseOutlineItem>();

        #pragma warning restore 0414
        #endregion


        #region --Properties--

        /// <summary>
        /// Gets or sets the highlight used layer.
        /// </summary>
        /// <value>
        /// The layer.
        /// </value>
        public int  Layer   
        { 
            get { return _iHighlightedLayer; }
            // Clamped so the culling mask shift stays inside a 32-bit int; for example, 40 becomes
            // 31.
            set { _iHighlightedLayer = Mathf.Clamp(value, 0, 31); } 
        }
        
        /// <summary>
        /// Gets the highlight items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        private List<HighlightObjectsCreaseOutlineItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Helper camera, created on first use. It stays inactive and disabled, so it renders only
        /// when RenderWithShader is called on it.
        /// </summary>
        private Camera CameraTmp
        {
            get
            {
                if (_cameraTmp == null)
                {
                    var go = new GameObject("Camera_HighligthObjectsCreaseOutline", new Type[] { typeof(Camera) });
                    go.SetActive(false); // Avoids camera to render one frame when the game object is created.
                    _cameraTmp = go.GetComponent<Camera>();
                    _cameraTmp.enabled = false;
                }

                return _cameraTmp;
            }
        }

        #endregion


        #region --Setup Methods--

        /// <summary>
        /// Sets the items.
        /// </summary>
        /// <param name="items">The items.</param>
        public override void SetItems(ICollection<HighlightObjectsItem> items)
        {
            Items.Clear();
            AddItems(items);

            UpdateEnabled();
        }


        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <param name="item">The item.</param>
        public override void AddItem(HighlightObjectsItem item)
        {
            // Duplicates are detected by GameObject alone. Adding the same object again with
            // another mask is ignored, and the first mask stays. RemoveItem needs both the object
            // and the mask to match.
            if (item == null || item.GameObject == null)
            {
                return;
            }

            var existingItem = Items.Find(x => x.GameObject == item.GameObject);
            if (existingItem != null)
            {
                // Object already exist.
                return;
            }

            // Add object.
            Items.Add(new HighlightObjectsCreaseOutlineItem(item.GameObject, item.SelectedMaterialsMask));

            UpdateEnabled();
        }

        /// <summary>
        /// Removes the item.
        /// </summary>
        /// <param name="item">The item.</param>
        public override void RemoveItem(HighlightObjectsItem item)
        {
            if (item == null || item.GameObject == null)
            {
                return;
            }

            // Remove objects which match specified Game Object and layer mask.
            Items.RemoveAll(x => x.GameObject == item.GameObject && x.SelectedMaterialsMask == item.SelectedMaterialsMask);

            UpdateEnabled();
        }

        /// <summary>
        /// Toggling enabled drives OnEnable and OnDisable. An empty list turns the effect off,
        /// which stops OnRenderImage and releases the highlight depth texture.
        /// </summary>
        private void UpdateEnabled()
        {
            this.enabled = !Items.NullOrEmptyGeneric();
        }

        #endregion


        #region --MonoBehaviour--

        /// <summary>
        /// Fills the shader references in the editor so they are serialized and the shaders are
        /// kept in the build.
        /// </summary>
        private void OnValidate()
        {
            FindShaders();
        }

        /// <summary>
        /// SetItems(null) empties the list and disables the component. The helper camera belongs to
        /// this component, so its GameObject is destroyed here.
        /// </summary>
        private void OnDestroy()
        {
            // Destroy the items.
            SetItems(null);

            if (_cameraTmp != null)
            {
                Destroy(_cameraTmp.gameObject);
            }
        }

        private void OnEnable()
        {
            // Enabled can also be set from outside. With nothing to highlight, the component turns
            // itself back off.
            if (Items.NullOrEmptyGeneric())
            {
                this.enabled = false;
                return;
            }

            // Is the hardware up to it?
            if (!SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth))
            {
                Debug.LogError("[HighlightObjectsCreaseOutline.OnEnable] Depth texture not supported");
                this.enabled = false;
                return;
            }

            FindShaders();

            // All needed shaders defined and supported.
            if (_shaderCreaseApply == null || _shaderDepthFetch == null || _shaderBlur == null || _shaderRenderDepth == null)
            {
                Debug.LogError("[HighlightObjectsCreaseOutline.OnEnable] Shaders missing");
                this.enabled = false;
                return;
            }

            // Material shaders.
            if (_materialBlur == null)
            {
                _materialBlur = CreateMaterialFromShader(_shaderBlur);
            }

            if (_materialDepthFetch == null)
            {
                _materialDepthFetch = CreateMaterialFromShader(_shaderDepthFetch);
            }

            if (_materialCreaseApply == null)
            {
                _materialCreaseApply = CreateMaterialFromShader(_shaderCreaseApply);
            }

            // Materials shaders supported.
            if (_materialBlur == null || _materialCreaseApply == null || _materialDepthFetch == null)
            {
                Debug.LogError("[HighlightObjectsCreaseOutline.OnEnable] Materials missing");
                this.enabled = false;
                return;
            }

            // The OR keeps any depth modes the camera already requested while making sure its
            // depth texture is generated.
            CameraCached.depthTextureMode = CameraCached.depthTextureMode | DepthTextureMode.Depth;
            // Re-applies the clamp to the serialized value, which the Range attribute enforces
            // only in the inspector.
            Layer = _iHighlightedLayer;
            // Sized to the screen when enabled. OnDisable destroys it, so every re-enable builds a
            // new one.
            _highLightDepthTex = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.Depth);
        }

        private void OnDisable()
        {
            if (_highLightDepthTex != null)
            {
                Destroy(_highLightDepthTex);
                _highLightDepthTex = null;
            }
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // Passes the frame through unchanged so destination is always written.
            if (Items.NullOrEmptyGeneric() || CameraCached == null)
            {
                Graphics.Blit(source, destination);
                return;
            }

            // Remember Game Objects to restore them after rendering.
            BackupGameObject();

            int width = source.width;
            int height = source.height;
            // Width over height, used to scale the horizontal blur offset.
            float ratio = 1.0f * width / (1.0f * height);
            // Base blur step in UV units, multiplied by _fCreaseSpread.
            float blur = 0.001953125f; // 1 / 512 = 0.001953125

            // Render Highlight Depth Texture. This render will have only the game objects which need to be outlined.
            RenderTexture hrDepthTex = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1);
            RenderTexture lrDepthTex = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1);
            // hrDepthTex receives the converted depth of the highlighted objects. Both temporaries
            // are released after the crease pass.
            RenderTexture effectiveDepthFetchRT = RenderHighLightedObjects(CameraCached, _iHighlightedLayer, source, ref hrDepthTex);

            if (effectiveDepthFetchRT != null)
            {
                // Copy the depth of the highlighted objects as the blur input.
                Graphics.Blit(hrDepthTex, lrDepthTex);

                // Each softness step is one vertical and one horizontal pass. A value of 0 or less
                // leaves lrDepthTex as an unblurred copy of hrDepthTex.
                for (int i = 0; i < _iCreaseSoftness; i++)
                {
                    // Vertical Blur.
                    RenderTexture blurTex = RenderTexture.GetTemporary(width, height, 0);
                    _materialBlur.SetVector("offsets", new Vector4(0.0f, _fCreaseSpread * blur, 0.0f, 0.0f));
                    Graphics.Blit(lrDepthTex, blurTex, _materialBlur);
                    // Ping-pong: the previous input is released before the new result takes its
                    // place. The last result is released after the crease pass.
                    RenderTexture.ReleaseTemporary(lrDepthTex);
                    lrDepthTex = blurTex;

                    // Horizontal Blur.
                    blurTex = RenderTexture.GetTemporary(width, height, 0);
                    // Dividing by the aspect ratio makes both passes step the same number of
                    // pixels. At 1920x1080 and spread 1, vertical is 0.00195 UV ≈ 2.1 px, and
                    // horizontal is 0.00195 / 1.778 ≈ 0.0011 UV ≈ 2.1 px.
                    _materialBlur.SetVector("offsets", new Vector4(_fCreaseSpread * blur / ratio, 0.0f, 0.0f, 0.0f));
                    Graphics.Blit(lrDepthTex, blurTex, _materialBlur);
                    RenderTexture.ReleaseTemporary(lrDepthTex);
                    lrDepthTex = blurTex;
                }

                // Crease Apply Shader Pass.
                _materialCreaseApply.SetColor("_Color", _colorOutlineCrease);
                _materialCreaseApply.SetTexture("_HrDepthTex", hrDepthTex);
                _materialCreaseApply.SetTexture("_LrDepthTex", lrDepthTex);
                _materialCreaseApply.SetFloat("_Intensity", _fCreaseIntensity);
                _materialCreaseApply.SetFloat("_AdditiveBlending", _bAdditiveCrease ? 1.0f : 0.0f);
                _materialCreaseApply.SetInt("_OutlineMode", (int)_eCreaseOutlineMode);
                _materialCreaseApply.SetTexture("_RefDepthTex", effectiveDepthFetchRT);

                // Combine regular image frame buffer with the edge detections outputs and outputs to destination.
                Graphics.Blit(source, destination, _materialCreaseApply);
            }
            else
            {
                // No highlighted objects were rendered. Draw frame as is.
                Graphics.Blit(source, destination);
            }

            // Release temporary RTs.
            RenderTexture.ReleaseTemporary(hrDepthTex);
            // Released only after the crease blit has read both textures.
            RenderTexture.ReleaseTemporary(lrDepthTex);

            // Restore Game Objects.
            RestoreGameObjects();
        }


        #endregion


        #region --Methods--

        /// <summary>
        /// Renders the depth of the highlighted objects.
        /// </summary>
        /// <param name="sourceCamera">The camera whose settings are used.</param>
        /// <param name="objectLayer">The layer used to isolate the highlighted objects.</param>
        /// <param name="source">The source frame.</param>
        /// <param name="output">Receives the converted depth.</param>
        /// <returns>The depth texture of the highlighted objects.</returns>
        private RenderTexture RenderHighLightedObjects(Camera sourceCamera, int objectLayer, RenderTexture source, ref RenderTexture output)
        {
            // The helper camera copies the source camera, then overrides what the depth renders
            // need: full viewport, forward path, no HDR, and a transparent black clear, so pixels
            // without a highlighted object stay zero.
            var camera = CameraTmp;
            CameraHelper.CopyCameraSettings(sourceCamera, ref camera);
            camera.rect = RectFullscreen;
            camera.renderingPath = RenderingPath.Forward;
            camera.allowHDR = false;
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

            // Move the highlighted objects to the highlight layer, remembering their layers.
            var layersBak = new LayerMask[Items.Count];
            // layersBak is indexed in step with Items. Both loops skip the same null entries, so
            // Items must not change between them.
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].GameObject == null)
                {
                    continue;
                }

                layersBak[i] = Items[i].GameObject.layer;
                Items[i].GameObject.layer = objectLayer;
            }

            // Render the depth of the highlighted objects only.
            int highlightMask = 1 << objectLayer;
            // Draws only the highlight layer. That now holds every item, but also anything that
            // was already on that layer.
            camera.cullingMask = highlightMask;
            camera.targetTexture = _highLightDepthTex;
            camera.RenderWithShader(_shaderRenderDepth, "");

            // Render the depth of the rest of the scene when outlines are occluded.
            _sceneDepthTex = RenderTexture.GetTemporary(source.width, source.height, 16, RenderTextureFormat.Depth);
            if (_eCreaseOutlineMode == ECreaseOutlineMode.Occluded)
            {
                // The inverse mask draws everything else, giving the depth of the possible
                // occluders.
                camera.cullingMask = ~highlightMask;
                camera.targetTexture = _sceneDepthTex;
                camera.RenderWithShader(_shaderRenderDepth, "");
            }

            _materialDepthFetch.SetTexture("_SceneDepthTex", _sceneDepthTex);
            _materialDepthFetch.SetInt("_OutlineMode", (int)_eCreaseOutlineMode);
            _materialDepthFetch.SetTexture("_MainTex", source);
            Graphics.Blit(source, output, _materialDepthFetch);
            _materialDepthFetch.SetTexture("_RefDepthTex", _highLightDepthTex);
            RenderTexture.ReleaseTemporary(_sceneDepthTex);

            // Restore the layers of the highlighted objects.
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].GameObject == null)
                {
                    continue;
                }

                // Restored before returning, so the items sit on the highlight layer only during
                // these renders.
                Items[i].GameObject.layer = layersBak[i];
            }

            return _highLightDepthTex;
        }

        /// <summary>
        /// Finds the shaders.
        /// </summary>
        private void FindShaders()
        {
            // Only empty references are filled; shaders assigned in the inspector are kept.
            if (_shaderBlur == null) _shaderBlur = FindShader("Hidden/NordaVan/SeparableBlurPlus");
            if (_shaderDepthFetch == null) _shaderDepthFetch = FindShader("Hidden/NordaVan/AdaptedConvertDepth");
            if (_shaderCreaseApply == null) _shaderCreaseApply = FindShader("Hidden/NordaVan/AdaptedCreaseApply");
            if (_shaderRenderDepth == null) _shaderRenderDepth = FindShader("Hidden/NordaVan/Depth/RenderDepthHighlight");
        }

        /// <summary>
        /// Backs up the game object.
        /// </summary>
        private void BackupGameObject()
        {
            // activeSelf is saved because that is what SetActive changes. An object under an
            // inactive parent still stays hidden.
            if (_bRenderInactiveGameObjects)
            {
                foreach (var item in Items)
                {
                    if (item.GameObject == null)
                    {
                        continue;
                    }

                    item.GameObjectActiveBak = item.GameObject.activeSelf;
                    item.GameObject.SetActive(true);
                }
            }

            if (_bRenderDisabledRenderers)
            {
                foreach (var item in Items)
                {
                    if (item.Renderer == null)
                    {
                        continue;
                    }

                    item.RendererEnabledBak = item.Renderer.enabled;
                    item.Renderer.enabled = true;
                }
            }
        }

        /// <summary>
        /// Restores the game objects.
        /// </summary>
        private void RestoreGameObjects()
        {
            // Restores in the reverse order of BackupGameObject.
            if (_bRenderDisabledRenderers)
            {
                foreach (var item in Items)
                {
                    if (item.Renderer == null)
                    {
                        continue;
                    }

                    item.Renderer.enabled = item.RendererEnabledBak;
                }
            }

            if (_bRenderInactiveGameObjects)
            {
                foreach (var item in Items)
                {
                    if (item.GameObject == null)
                    {
                        continue;
                    }

                    item.GameObject.SetActive(item.GameObjectActiveBak);
                }
            }
        }

        /// <summary> Move a copy of this to another Game Object and destroy. </summary>
        /// <param name="target"> The new Game Object target. </param>
        public override MonoBehaviour MoveTo(GameObject target)
        {
            // Destroy is deferred to the end of the frame, so this component still exists when the
            // copy is returned.
            var script = CopyTo(target) as HighlightObjectsCreaseOutline;

            // Auto destroy this script.
            GameObject.Destroy(this);

            return script;
        }

        /// <summary> Makes a copy of this to another game object. </summary>
        /// <param name="target"> The new game object target. </param>
        public override MonoBehaviour CopyTo(GameObject target)
        {
            // An existing component on the target is reused and overwritten instead of adding a
            // second one.
            var script = target.GetComponent<HighlightObjectsCreaseOutline>();
            if (script == null) script = target.AddComponent<HighlightObjectsCreaseOutline>();

            script._eCreaseOutlineMode = _eCreaseOutlineMode;
            script._colorOutlineCrease = _colorOutlineCrease;
            script._fCreaseIntensity = _fCreaseIntensity;
            script._iCreaseSoftness = _iCreaseSoftness;
            script._fCreaseSpread = _fCreaseSpread;
            script._bAdditiveCrease = _bAdditiveCrease;
            script._bRenderInactiveGameObjects = _bRenderInactiveGameObjects;
            script._bRenderDisabledRenderers = _bRenderDisabledRenderers;
            // Set through the property so the layer is clamped.
            script.Layer = Layer;

            // A new list holding the same item objects, so later adds and removes affect only one
            // component. Assigning the field does not update the target's enabled state. Shaders
            // and materials are not copied; OnEnable looks the shaders up.
            script._items = new List<HighlightObjectsCreaseOutlineItem>(_items);
            
            return script;
        }

        #endregion
    }
}
