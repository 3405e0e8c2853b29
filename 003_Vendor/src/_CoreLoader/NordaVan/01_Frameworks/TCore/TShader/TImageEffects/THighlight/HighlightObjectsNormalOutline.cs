/*
 * Highlights a set of renderers as seen from the camera this component sits on, in up to three
 * modes that can be combined. Items come in through the base-class API, and each one keeps its
 * renderer, a mesh and a per-material mask. The component enables itself only while the list has
 * entries. Each frame LateUpdate pushes colour and glow values into the outline and overlay
 * materials and queues extra DrawMesh calls for the selected submeshes. OnPreCull then swaps in
 * per-item temp materials or hides the renderers, and OnPostRender restores the originals and
 * their visibility, so these changes last only for this camera's render.
 */
using System;
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.Serialization;

namespace NordaVan.TCore.TShader.TImageEffects.THighlight
{
    /// <summary>
    /// OnPreCull and OnPostRender are only sent to scripts on a Camera's GameObject, so the
    /// material swap and the ghost hiding depend on this component sitting next to the camera.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class HighlightObjectsNormalOutline : HighlightObjects
    {
        #region Fields

        /// <summary>
        /// Bit flags that can be combined: for example OutlineNormal | Ghost is 5, which runs both
        /// the outline draw and the hide-plus-overlay path.
        /// </summary>
        [Flags]
        public enum EHighlightMode
        {
            OutlineNormal = 1 << 0,
            Overlay = 1 << 1,
            Ghost = 1 << 2
        }

        [Header("Shared")]

        [SerializeField, EnumFlags]
        private EHighlightMode _eHighlightMode = EHighlightMode.Overlay;

        /// <summary>
        /// Added to the base queue for the outline material. With the default -1 and no deferred
        /// fix it lands at 2001, one below the 2002 that OnPreCull gives the objects' temp
        /// materials, so it is drawn before them.
        /// </summary>
        [SerializeField]
        private int _iRenderQueueOffsetOutline = -1;

        /// <summary>
        /// The same for the overlay material: the default +1 gives 2003, or 2999 with the deferred
        /// fix, so it is drawn after the objects.
        /// </summary>
        [SerializeField]
        private int _iRenderQueueOffsetOverlay = 1;

        /// <summary>
        /// Base queue shared by the temp materials and both effect materials; _bUseDeferredFix
        /// switches it to the value below.
        /// </summary>
        private const int _iQueueGeometry = 2002;
        private const int _iQueueTransparent = 2998;
        [SerializeField]
        private bool _bUseDeferredFix; // Due to different rendering paths it can be neccessary to use a different queue value ( _iQueueTransparent)

        /// <summary>
        /// When true, LateUpdate also draws effects for items whose GameObject is inactive in the
        /// hierarchy.
        /// </summary>
        [SerializeField]
        private bool _bRenderInactiveGameObjects;
        /// <summary>
        /// When true, effects are also drawn for disabled renderers. LateUpdate reads this before
        /// Ghost mode disables renderers in OnPreCull, so it sees the state that OnPostRender
        /// restored.
        /// </summary>
        [SerializeField]
        private bool _bRenderDisabledRenderers;

        /// <summary>
        /// An item whose GameObject layer is in this mask has its effect meshes drawn on
        /// _overrideTargetLayer instead of its own layer.
        /// </summary>
        [Header("Hacks")]
        [SerializeField]
        private LayerMask _layerMaskOverrideSource;
        /// <summary>
        /// A single layer index, not a mask.
        /// </summary>
        [SerializeField]
        private int _overrideTargetLayer;

        [Header("Outline")]

        [SerializeField]
        private Color _colorOutline = new Color(0.1019608f, 0.5568628f, 0.827451f, 1f);
        /// <summary>
        /// Sent to the outline shader as _OutlineStr on every LateUpdate.
        /// </summary>
        [SerializeField]
        private float _fOutlineWidth = 4f;
        [SerializeField]
        private float _fOutlineGlow = 1f;

        [Header("Overlay and Ghost")]
        [SerializeField]
        private Color _colorOverlay = new Color(0.1019608f, 0.5568628f, 0.827451f, 1f);

        /// <summary>
        /// The falloff texture is bound as _FalloffTex on the overlay material and may be null.
        /// </summary>
        [Header("Overlay")]
        [SerializeField]
        private Texture2D _tex2DOverlayFalloff;
        [SerializeField]
        private float _fOverlayGlow = 1f;

        /// <summary>
        /// FindShaders fills these when they are empty, including from OnValidate in the editor, so
        /// the component holds a reference to the shaders.
        /// </summary>
        [Header("Reference shaders to include in build")]
        [SerializeField]
        private Shader _shaderOutline;
        [SerializeField]
        private Shader _shaderOverlay;

        /// <summary>
        /// Holds one entry per GameObject; AddItem refuses a second entry for the same object.
        /// </summary>
        private List<HighlightObjectsNormalOutlineItem> _items = new List<HighlightObjectsNormalOutlineItem>();

        private Material _materialOutline;
        /// <summary>
        /// The setter also sets the material's render queue from _bUseDeferredFix and the outline
        /// offset. Changing either field later only has an effect once OnEnable assigns a new
        /// material.
        /// </summary>
        private Material MaterialOutline
        {
            get
            {
                return _materialOutline;
            }
            set
            {
                _materialOutline = value;
                if (_materialOutline != null)
                {
                    _materialOutline.renderQueue = (_bUseDeferredFix ? _iQueueTransparent : _iQueueGeometry) + _iRenderQueueOffsetOutline;
                }
            }
        }

        private Material _materialOverlay;
        private Material MaterialOverlay
        {
            get
            {
                return _materialOverlay;
            }
            set
            {
                _materialOverlay = value;
                if (_materialOverlay != null)
                {
                    _materialOverlay.renderQueue = (_bUseDeferredFix ? _iQueueTransparent : _iQueueGeometry) + _iRenderQueueOffsetOverlay;
                }
            }
        }
        private List<HighlightObjectsNormalOutlineItem> Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>
        /// True only when every bit of mode is set; for the single-bit values used here, that means
        /// the flag is present.
        /// </summary>
        private bool HasMode(EHighlightMode mode)
        {
            return (_eHighlightMode & mode) == mode;
        }
        #endregion
        #region Public

        /// <summary>
        /// Replaces the whole list; the resulting enabled state depends on whether any entries
        /// remain after AddItems.
        /// </summary>
        public override void SetItems(ICollection<HighlightObjectsItem> items)
        {
            _items.Clear();
            AddItems(items);
            UpdateEnabled();
        }

        public override void AddItem(HighlightObjectsItem item)
        {
            // Items without a GameObject or a Renderer component are dropped.
            if (item == null || item.GameObject == null) return;

            Renderer renderer = item.GameObject.GetComponent<Renderer>();
            if (renderer == null) return;

            Mesh mesh = null;
            if (renderer is MeshRenderer)
            {
                // A MeshRenderer needs a MeshFilter with a shared mesh, otherwise nothing is
                // added.
                MeshFilter meshFilter = item.GameObject.GetComponent<MeshFilter>();
                if (meshFilter == null || meshFilter.sharedMesh == null) return;
                mesh = meshFilter.sharedMesh;
            }
            else if (renderer is SkinnedMeshRenderer)
            {
                // A skinned renderer is baked once, here, into a new mesh, so the effect shows the
                // pose at the moment of adding. Other renderer types keep a null mesh: they still
                // get the material swap and the hiding, but LateUpdate skips their effect draw.
                SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)renderer;
                mesh = new Mesh();
                skinnedMeshRenderer.BakeMesh(mesh);
            }

            // Is already there?
            if (Items.Find(x => x.GameObject == item.GameObject) != null) return; // Only one outline per game object

            // The item constructor reads the renderer's current sharedMaterials as the originals
            // to restore later.
            Items.Add(new HighlightObjectsNormalOutlineItem(renderer, mesh, item.SelectedMaterialsMask));
            UpdateEnabled();
        }

        public override void RemoveItem(HighlightObjectsItem item)
        {
            if (item == null || item.GameObject == null) return;

            // Removal must match both the GameObject and the material mask. With a different mask
            // nothing is removed, but UpdateEnabled still runs.
            HighlightObjectsNormalOutlineItem deleteItem = Items.Find(x => x.GameObject == item.GameObject && x.SelectedMaterialsMask == item.SelectedMaterialsMask);
            if (deleteItem != null)
            {
                Items.Remove(deleteItem);
                // The temp materials belong to the item, so they are destroyed when it leaves the
                // list.
                deleteItem.DestroyMaterialsTmp();
            }
            UpdateEnabled();
        }

        /// <summary>
        /// Switching enabled from false to true makes Unity call OnEnable, which builds the
        /// materials. An empty list turns the component off, which stops the camera callbacks.
        /// </summary>
        private void UpdateEnabled()
        {
            enabled = !(DotNetHelper.NullOrEmptyGeneric(Items));
        }

        private void OnEnable()
        {
            // An empty list keeps the component off, even when it is enabled from outside.
            if (DotNetHelper.NullOrEmptyGeneric(Items))
            {
                enabled = false;
                return;
            }

            FindShaders();
            // Only the shaders for the active modes are required; Overlay and Ghost share the
            // overlay shader.
            if ((HasMode(EHighlightMode.OutlineNormal) && _shaderOutline == null) || ((HasMode(EHighlightMode.Overlay) || HasMode(EHighlightMode.Ghost)) && _shaderOverlay == null))
            {
                Debug.Log("[HighlightObjectsNormalOutline.OnEnable] Shaders missing");
                enabled = false;
                return;
            }

            // Both materials are created even when their mode is off, and their setters apply the
            // render queues.
            MaterialOutline = CreateMaterialFromShader(_shaderOutline);
            MaterialOverlay = CreateMaterialFromShader(_shaderOverlay);

            if ((HasMode(EHighlightMode.OutlineNormal) && MaterialOutline == null) || ((HasMode(EHighlightMode.Overlay) || HasMode(EHighlightMode.Ghost)) && MaterialOverlay == null))
            {
                Debug.Log("[HighlightObjectsNormalOutline.OnEnable] Materials missing");
                enabled = false;
                return;
            }
        }

        private void OnValidate()
        {
            FindShaders();
        }

        /// <summary>
        /// Clears the list by way of SetItems.
        /// </summary>
        private void OnDestroy()
        {
            SetItems(null);
        }

        /// <summary>
        /// Runs before this camera culls, so the temp materials and hidden renderers apply only to
        /// its render; OnPostRender undoes them.
        /// </summary>
        private void OnPreCull()
        {
            if (DotNetHelper.NullOrEmptyGeneric(Items)) return;

            // Temp materials get the base queue with no offset, so with the default offsets the
            // effect meshes sit at base-1 and base+1 around them.
            int iQueue = _bUseDeferredFix ? _iQueueTransparent : _iQueueGeometry;

            if (HasMode(EHighlightMode.OutlineNormal) || HasMode(EHighlightMode.Overlay))
            {
                // Update render queue and set new materials
                foreach (HighlightObjectsNormalOutlineItem item in Items)
                {
                    if (item.Renderer == null) continue;

                    foreach (Material material in item.MaterialsTmp)
                    {
                        material.renderQueue = iQueue;
                    }
                    // Assigning sharedMaterials replaces the whole array; the originals stay in
                    // the item for OnPostRender.
                    item.Renderer.sharedMaterials = item.MaterialsTmp;
                }
            }

            if (HasMode(EHighlightMode.Ghost))
            {
                // Hide selected objects
                foreach (HighlightObjectsNormalOutlineItem item in Items)
                {
                    if (item.Renderer == null) continue;

                    // Stores the current state, so a renderer that was already disabled is
                    // restored as disabled. While hidden, only the overlay mesh queued in
                    // LateUpdate shows where the object is.
                    item.RendererEnabledBak = item.Renderer.enabled;
                    item.Renderer.enabled = false;
                }
            }
        }

        private void OnPostRender()
        {
            if (DotNetHelper.NullOrEmptyGeneric(Items)) return;

            if (HasMode(EHighlightMode.OutlineNormal) || HasMode(EHighlightMode.Overlay))
            {
                // Reset to default materials
                foreach (HighlightObjectsNormalOutlineItem item in Items)
                {
                    if (item.Renderer == null) continue;

                    // Restores the array captured when the item was created, so material changes
                    // made to the renderer after AddItem are overwritten here.
                    item.Renderer.sharedMaterials = item.MaterialsOriginal;
                }
            }

            if (HasMode(EHighlightMode.Ghost))
            {
                // Reset visibility
                foreach (HighlightObjectsNormalOutlineItem item in Items)
                {
                    if (item.Renderer == null) continue;

                    item.Renderer.enabled = item.RendererEnabledBak;
                }
            }
        }

        /// <summary>
        /// Runs before the camera renders. Graphics.DrawMesh only queues draws for the current
        /// frame, so they must be issued again every frame.
        /// </summary>
        private void LateUpdate()
        {
            if (DotNetHelper.NullOrEmptyGeneric(Items)) return;

            if (HasMode(EHighlightMode.OutlineNormal))
            {
                if (MaterialOutline != null)
                {
                    MaterialOutline.SetColor("_Color", _colorOutline);
                    MaterialOutline.SetFloat("_OutlineStr", _fOutlineWidth);
                    MaterialOutline.SetFloat("_Glow", _fOutlineGlow);
                }
                else
                {
                    // If a material needed by an active mode is missing, no effect meshes are
                    // drawn this frame.
                    return;
                }
            }

            if (HasMode(EHighlightMode.Overlay) || HasMode(EHighlightMode.Ghost))
            {
                if (MaterialOverlay != null)
                {
                    MaterialOverlay.SetColor("_Color", _colorOverlay);
                    MaterialOverlay.SetFloat("_Glow", _fOverlayGlow);
                    MaterialOverlay.SetTexture("_FalloffTex", _tex2DOverlayFalloff);
                }
                else
                {
                    return;
                }
            }

            foreach (HighlightObjectsNormalOutlineItem item in Items)
            {
                if (item.Mesh == null || item.Renderer == null) continue;

                if (!_bRenderInactiveGameObjects && !item.GameObject.activeInHierarchy) continue;
                if (!_bRenderDisabledRenderers && !item.Renderer.enabled) continue;

                // Material slot i matches the submesh index passed to DrawMesh, and bit i of the
                // mask selects it; for example, mask 5 (binary 101) draws submeshes 0 and 2.
                for (int i = 0; i < item.Renderer.sharedMaterials.Length; i++)
                {
                    // Skip if selected material mask is not set
                    if (((item.SelectedMaterialsMask >> i) & 1) == 0) continue;

                    int iLayer = item.GameObject.layer;
                    // Example: an object on layer 8, with bit 8 set in the source mask, is drawn
                    // on _overrideTargetLayer.
                    if ((_layerMaskOverrideSource & (1 << iLayer)) != 0)
                    {
                        iLayer = _overrideTargetLayer;
                    }

                    if (HasMode(EHighlightMode.OutlineNormal))
                    {
                        // Drawn only for CameraCached, with no property block, and neither casting
                        // nor receiving shadows.
                        Graphics.DrawMesh(item.Mesh, item.Transform.localToWorldMatrix, MaterialOutline, iLayer, CameraCached, i, null, false, false);
                    }
                    if (HasMode(EHighlightMode.Overlay) || HasMode(EHighlightMode.Ghost))
                    {
                        Graphics.DrawMesh(item.Mesh, item.Transform.localToWorldMatrix, MaterialOverlay, iLayer, CameraCached, i, null, false, false);
                    }
                }
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Looks up only the fields that are still empty, so shaders assigned in the inspector are
        /// kept.
        /// </summary>
        private void FindShaders()
        {
            if (_shaderOutline == null)
            {
                _shaderOutline = FindShader("NordaVan/Transparent/HighlightOutline");
            }
            if (_shaderOverlay == null)
            {
                _shaderOverlay = FindShader("NordaVan/Transparent/HighlightOverlay");
            }
        }

        #endregion

        #region Unused

        /// <summary>
        /// Copies the settings to the target and destroys this component; Unity's Destroy takes
        /// effect at the end of the frame.
        /// </summary>
        public override MonoBehaviour MoveTo(GameObject target)
        {
            HighlightObjectsNormalOutline highlightObjectsBase = CopyTo(target) as HighlightObjectsNormalOutline;
            Destroy(this);
            return highlightObjectsBase;
        }

        public override MonoBehaviour CopyTo(GameObject target)
        {
            // Reuses an existing component on the target or adds one. Render queue offsets, layer
            // override fields and shader references are not copied, so the target keeps its own.
            HighlightObjectsNormalOutline highlightObjectsBase = target.GetComponent<HighlightObjectsNormalOutline>();
            if (highlightObjectsBase == null)
            {
                highlightObjectsBase = target.AddComponent<HighlightObjectsNormalOutline>();
            }

            // Shared settings
            highlightObjectsBase._bUseDeferredFix = this._bUseDeferredFix;
            highlightObjectsBase._eHighlightMode = this._eHighlightMode;
            highlightObjectsBase._bRenderInactiveGameObjects = this._bRenderInactiveGameObjects;
            highlightObjectsBase._bRenderDisabledRenderers = this._bRenderDisabledRenderers;

            // Outline settings
            highlightObjectsBase._colorOutline = this._colorOutline;
            highlightObjectsBase._fOutlineWidth = this._fOutlineWidth;
            highlightObjectsBase._fOutlineGlow = this._fOutlineGlow;

            // Overlay and ghost settings
            highlightObjectsBase._colorOverlay = this._colorOverlay;
            highlightObjectsBase._tex2DOverlayFalloff = this._tex2DOverlayFalloff;
            highlightObjectsBase._fOverlayGlow = this._fOverlayGlow;

            // A new list that holds the same item objects, so both components share the temp
            // materials and the visibility backups.
            highlightObjectsBase._items = new List<HighlightObjectsNormalOutlineItem>(this._items);

            return highlightObjectsBase;
        }

        #endregion

        #region Nested classes

        /// <summary>
        /// Per-highlight record: the renderer, the mesh drawn for the effects, the material mask,
        /// and the original and temp material arrays that are swapped around each render.
        /// </summary>
        private class HighlightObjectsNormalOutlineItem
        {
            public Mesh Mesh { get; private set; }

            public Renderer Renderer { get; private set; }

            /// <summary>
            /// Derived from the renderer, so it becomes null once the renderer is destroyed; the
            /// duplicate and removal lookups compare this value.
            /// </summary>
            public GameObject GameObject
            {
                get
                {
                    return (Renderer == null) ? null : Renderer.gameObject;
                }
            }

            public Transform Transform
            {
                get
                {
                    return (Renderer == null) ? null : Renderer.transform;
                }
            }

            public int SelectedMaterialsMask { get; private set; }

            /// <summary>
            /// Starts true and is overwritten in OnPreCull before Ghost mode uses it.
            /// </summary>
            public bool RendererEnabledBak { get; set; }

            public Material[] MaterialsOriginal { get; private set; }

            public Material[] MaterialsTmp { get; private set; }

            public HighlightObjectsNormalOutlineItem(
                Renderer renderer,
                Mesh mesh,
                int selectedMaterialsMask)
            {
                Renderer = renderer;
                Mesh = mesh;
                SelectedMaterialsMask = selectedMaterialsMask;
                RendererEnabledBak = true;

                MaterialsOriginal = null;
                MaterialsTmp = null;

                if (Renderer != null)
                {
                    // Captured once. The temp array has the same length, so its indices line up
                    // with the submeshes.
                    MaterialsOriginal = Renderer.sharedMaterials;

                    MaterialsTmp = new Material[MaterialsOriginal.Length];
                    for (int i = 0; i < MaterialsOriginal.Length; i++)
                    {
                        MaterialsTmp[i] = MaterialHelper.Instantiate(MaterialsOriginal[i]);
                    }
                }
            }

            /// <summary>
            /// Sets the array to null after destroying its materials, so a second call does
            /// nothing.
            /// </summary>
            public void DestroyMaterialsTmp()
            {
                if (MaterialsTmp == null) return;

                foreach (Material material in MaterialsTmp)
                {
                    if (material != null)
                    {
                        Destroy(material);
                    }
                }
                MaterialsTmp = null;
            }
        }

        #endregion
    }
}
