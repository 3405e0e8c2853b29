/*
 * Fades selected materials by writing a visibility value into a float property on each one.
 * Initialize collects materials from two selecters and optionally converts them, reusing existing
 * materials for the first selecter but not for the second. It then groups the selections by the
 * resulting material into items. Each item gets a float setter chosen by shader and any matching
 * post setters, and the final material is written back into every selection's reference.
 * ApplyValue later pushes a value through each item, and it does nothing until a selection has
 * produced items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TObject.TMaterial;
using NordaVan.TCoreContent.TObject.Visibility.PostSetter;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.Visibility
{
    public class ObjectVisibilityConsumerMaterials : ObjectVisibilityConsumer
    {
        /// <summary>
        /// One entry per distinct material, and References holds every selection that resolved to
        /// it, so reassignment and post setters cover all of its users.
        /// </summary>
        public class ObjectVisibilityConsumerMaterialsItem
        {
            public Material Material { get; private set; }
            public List<MaterialSelection> References { get; private set; }
            public MaterialFloatSetter Setter { get; private set; }
            public List<MaterialPropertySetterFloat> PostPropertySetter { get; set; }
            /// <summary>
            /// Stays 1 when there is no setter, so Set then passes the clamped value through
            /// unchanged.
            /// </summary>
            private float _originalAlpha = 1;

            public ObjectVisibilityConsumerMaterialsItem(Material material, IEnumerable<MaterialSelection> references, MaterialFloatSetter setter)
            {
                Material = material;
                References = references != null ? new List<MaterialSelection>(references) : null;
                Setter = setter;

                if (Setter != null)
                {
                    // Read once, at construction and before any Set, so a later value of 1
                    // restores the float the material started with.
                    _originalAlpha = Setter.Get(Material);
                }
            }

            public void Set(float value)
            {
                // Mathf.Lerp clamps its third argument to 0..1; with an original of 0.8, a value
                // of 0.5 gives 0.4 and a value of 1.5 gives 0.8.
                value = Mathf.Lerp(0, _originalAlpha, value);

                if (Setter != null)
                {
                    Setter.Set(Material, value);
                }

                // Post setters run after the main setter, receive the same scaled value, and see
                // the material's whole reference list.
                if (!PostPropertySetter.NullOrEmptyGeneric())
                {
                    foreach (MaterialPropertySetterFloat postPropertySetterTmp in PostPropertySetter)
                    {
                        postPropertySetterTmp.Set(Material, References, value);
                    }
                }
            }

            public void AddReference(MaterialSelection reference)
            {
                if (References == null)
                {
                    References = new List<MaterialSelection>();
                }
                References.Add(reference);
            }
        }

        [Header("Select objects/materials to modify")]
        [SerializeField]
        private MaterialSelecter _materialSelecter;
        [SerializeField]
        private MaterialSelecter _materialSelecterUnique;

        [Header("Create unique material and/or change shader")]
        [SerializeField]
        private ConvertMaterial _materialConverter;

        [Header("How should the alpha value be applied to the material")]
        [SerializeField]
        private SOMaterialFloatSetter _setterTemplateDefault;
        [SerializeField]
        private SOMaterialFloatSetter[] _setterTemplates;

        [Header("Post events modifying material or material references")]
        [SerializeField]
        private MaterialPropertySetterFloatSetup[] _postSetterTemplates;

        private ObjectVisibilityConsumerMaterialsItem[] _items;

        public override void Destroy()
        {
        }

        public override void Initialize(float value)
        {
            if (_materialSelecter != null)
            {
                // The first selecter's materials may be reused by the converter, while the
                // second's are requested as unique instances.
                AddSelection(_materialSelecter.Select(), true);
            }
            if (_materialSelecterUnique != null)
            {
                AddSelection(_materialSelecterUnique.Select(), false);
            }
        }

        private void AddSelection(MaterialSelection[] selection, bool convertMaterialReuseExisting)
        {
            if (selection.NullOrEmpty())
            {
                return;
            }

            // Starts from a copy of the existing items, so the second call adds to the first
            // call's items instead of replacing them.
            List<ObjectVisibilityConsumerMaterialsItem> items = _items != null ? new List<ObjectVisibilityConsumerMaterialsItem>(_items) : new List<ObjectVisibilityConsumerMaterialsItem>();
            Material[] materials = selection.Select(x => x.Material).ToArray();
            // Conversion results are read by index, so convertResults[i] is taken to belong to
            // selection[i].
            ConvertMaterialResult[] convertResults = _materialConverter != null ? _materialConverter.Convert(materials, convertMaterialReuseExisting) : null;

            StringBuilder sb = new StringBuilder();
            // Only a warning; without a converter the selected materials are used as they are.
            if (_materialConverter == null && !convertMaterialReuseExisting)
            {
                sb.AppendLine("unique materials requested but no converter set. Materials will not be unique");
            }

            for (int i = 0; i < selection.Length; i++)
            {
                Material materialTmp = convertResults != null ? convertResults[i].MaterialConverted : materials[i];

                if (materialTmp == null)
                {
                    sb.AppendLine("no material instance to add for " + selection[i]);
                    continue;
                }

                // Selections that resolve to the same material share one item; three selections of
                // one material give one item with three references.
                ObjectVisibilityConsumerMaterialsItem lConsumerItemTmp = items.Find(x => x.Material == materialTmp);

                if (lConsumerItemTmp == null)
                {
                    MaterialFloatSetter setter = GetMaterialFloatSetter(materialTmp.shader);
                    if (setter == null)
                    {
                        sb.AppendLine("no setter found for shader: " + materialTmp + " shader: " + materialTmp.shader);
                        // A skipped selection gets no item, so AssignMaterials never writes a
                        // material into its reference.
                        continue;
                    }

                    lConsumerItemTmp = new ObjectVisibilityConsumerMaterialsItem(materialTmp, null, setter);
                    items.Add(lConsumerItemTmp);
                }

                lConsumerItemTmp.AddReference(selection[i]);
                // Rebuilt each time a reference is added, replacing the previous list, so template
                // matching sees the full current reference list.
                AddMaterialPropertySetterFloat(lConsumerItemTmp);
            }

            // Walks every item, including those from earlier calls, so their references are
            // written again.
            AssignMaterials(items);
            _items = items.ToArray();

            if (sb.Length > 0)
            {
                Debug.LogWarning("[ObjectVisibilityConsumerMaterials.AddSelection]\n" + sb);
            }
        }

        /// <summary>
        /// Does nothing when no selection has added items yet.
        /// </summary>
        protected override void ApplyValue(float value)
        {
            if (_items == null)
            {
                return;
            }

            foreach (ObjectVisibilityConsumerMaterialsItem itemTmp in _items)
            {
                itemTmp.Set(value);
            }
        }

        /// <summary>
        /// A setter for the exact shader wins over the default; a null result makes AddSelection
        /// skip that material.
        /// </summary>
        private MaterialFloatSetter GetMaterialFloatSetter(Shader shader)
        {
            if (_setterTemplates != null)
            {
                // When several templates name the same shader, the first one in the array is used.
                SOMaterialFloatSetter setter = System.Array.Find(_setterTemplates, x => x.Shader == shader);
                if (setter != null)
                {
                    return setter.Setter;
                }
            }
            if (_setterTemplateDefault != null)
            {
                return _setterTemplateDefault.Setter;
            }
            return null;
        }

        private void AddMaterialPropertySetterFloat(ObjectVisibilityConsumerMaterialsItem item)
        {
            if (item == null)
            {
                return;
            }
            item.PostPropertySetter = GetMaterialPropertySetterFloat(item.Material, item.References, item.Setter);
        }
        /// <summary>
        /// Each matching template adds a setter from its own GetSetter call. The result is null
        /// rather than empty when nothing is configured or nothing matches, which Set treats the
        /// same as an empty list.
        /// </summary>
        private List<MaterialPropertySetterFloat> GetMaterialPropertySetterFloat(Material material, IEnumerable<MaterialSelection> references, MaterialFloatSetter setter)
        {
            if (_postSetterTemplates.NullOrEmpty())
            {
                return null;
            }

            List<MaterialPropertySetterFloat> postPropertySetter = null;
            foreach (MaterialPropertySetterFloatSetup postPropertySetterTemplateTmp in _postSetterTemplates)
            {
                if (postPropertySetterTemplateTmp == null || !postPropertySetterTemplateTmp.Match(material, references, setter))
                {
                    continue;
                }

                if (postPropertySetter == null)
                {
                    postPropertySetter = new List<MaterialPropertySetterFloat>();
                }

                postPropertySetter.Add(postPropertySetterTemplateTmp.GetSetter());
            }

            return postPropertySetter;
        }

        private void AssignMaterials(ICollection<ObjectVisibilityConsumerMaterialsItem> items)
        {
            if (items.NullOrEmptyGeneric())
            {
                return;
            }
            foreach (ObjectVisibilityConsumerMaterialsItem item in items)
            {
                AssignMaterials(item.References, item.Material);
            }
        }
        /// <summary>
        /// Writes the item's material, which may be a converted instance, into each selection's
        /// reference, so ApplyValue changes the material those references now hold. Selections
        /// without a reference are skipped.
        /// </summary>
        private void AssignMaterials(ICollection<MaterialSelection> items, Material material)
        {
            if (items.NullOrEmptyGeneric())
            {
                return;
            }

            foreach (MaterialSelection refTmp in items)
            {
                if (refTmp.Reference != null)
                {
                    refTmp.Reference.Material = material;
                }
            }
        }
    }
}
