/*
 * xUnit tests that drive a `PlayerRun` script interpreter with text commands to check material
 * fading and object visibility. Each test first runs `Scene`, which builds three renderers (A and
 * B share one material asset, C has its own) and a `Vis` object whose materials consumer fades
 * them. The test then adds or rewires components, calls `Hide`, `Show` or `Toggle` or sets
 * `Alpha`, and asserts on renderer materials, `_Color` alpha, active flags and the interpreter's
 * `Output` log. The `Mat` and `Alpha` helpers read state through `sharedMaterial`, so the checks
 * themselves never create material instances.
 */
using System.Collections.Generic;
using System.Linq;
using NordaVan.TCoreContent.TObject.TMaterial;
using NordaVan.TCoreContent.TObject.Visibility.PostSetter;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    // J22: material conversion and object visibility (ObjectVisibility2 with its consumers, ConvertMaterial*, MaterialSelecter*,
    // post setters, MaterialSetProperty).
    public class MaterialTests
    {
        // Model/A and Model/B share one material asset, Model/C has its own; Vis fades the materials selected under Model.
        static readonly string[] Scene =
        {
            "new Model/A MeshRenderer",
            "new Model/B MeshRenderer",
            "new Model/C MeshRenderer",
            "set Model/A:MeshRenderer.m_Materials [new Material]",
            "set Model/B:MeshRenderer.m_Materials [@Model/A:MeshRenderer.m_Materials.0]",
            "set Model/C:MeshRenderer.m_Materials [new Material]",
            "new Vis ObjectVisibility2 ObjectVisibilityConsumerMaterials MaterialSelecterGameObject",
            "set Vis:MaterialSelecterGameObject._gameObject @Model",
            "set Vis:ObjectVisibilityConsumerMaterials._setterTemplateDefault new SOMaterialFloatToColorPropertySetter",
            "set Vis:ObjectVisibilityConsumerMaterials._setterTemplateDefault._propertyName \"_Color\"",
            "set Vis:ObjectVisibility2._consumer [@Vis:ObjectVisibilityConsumerMaterials]",
        };

        /// <summary>
        /// Returns the renderer's first shared material. Because it reads `sharedMaterial` rather
        /// than `material`, Unity creates no instance, so `Assert.Same` comparisons see exactly
        /// what the consumers assigned.
        /// </summary>
        static Material Mat(PlayerRun run, string path)
        {
            return run.Get<MeshRenderer>(path).sharedMaterial;
        }

        /// <summary>
        /// Alpha of the `_Color` property on the renderer's shared material, which is the property
        /// the default setter template in `Scene` writes.
        /// </summary>
        static float Alpha(PlayerRun run, string path)
        {
            return Mat(run, path).GetColor("_Color").a;
        }

        [Fact]
        public void J22_ObjectVisibilityHidesShowsAndTogglesTheSelectedMaterialsAndObjects()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Scene);
                // Rewires `Vis` so that a `ConvertMaterialSimple` produces the faded materials and
                // a second consumer switches `Lamp`. The consumer list is reassigned with both
                // entries, replacing the single entry set in `Scene`; one frame then runs before
                // anything is measured.
                run.Run("new Lamp",
                    "add Vis ConvertMaterialSimple",
                    "add Vis ObjectVisibilityConsumerGameObjectActive",
                    "set Vis:ObjectVisibilityConsumerGameObjectActive._gameObject @Lamp",
                    "set Vis:ObjectVisibilityConsumerMaterials._materialSelecter @Vis:MaterialSelecterGameObject",
                    "set Vis:ObjectVisibilityConsumerMaterials._materialConverter @Vis:ConvertMaterialSimple",
                    "set Vis:ObjectVisibility2._consumer [@Vis:ObjectVisibilityConsumerMaterials; @Vis:ObjectVisibilityConsumerGameObjectActive]",
                    "frames 1");
                // Captures the asset that A and B share before any conversion, so the test can
                // show that hiding replaces it without altering it.
                Material shared = Mat(run, "Model/A");

                // After `Hide`, A must hold a new material instead of the shared asset. B must
                // hold that same instance, so one source material yields one converted copy. Both
                // A and C must be at alpha 0, the untouched asset must still be at alpha 1, and
                // `Lamp` must be inactive.
                run.Run("call Vis:ObjectVisibility2.Hide", "frames 1");
                Material faded = Mat(run, "Model/A");
                Assert.NotSame(shared, faded);
                Assert.Same(faded, Mat(run, "Model/B"));
                Assert.Equal(0f, Alpha(run, "Model/A"));
                Assert.Equal(0f, Alpha(run, "Model/C"));
                Assert.Equal(1f, shared.GetColor("_Color").a);
                Assert.False(Interpreter.Find("Lamp").activeSelf);

                // `Show` restores alpha 1 on the converted material and reactivates `Lamp`. The
                // two `Toggle` calls then flip the state from shown to hidden and back.
                run.Run("call Vis:ObjectVisibility2.Show");
                Assert.Equal(1f, Alpha(run, "Model/B"));
                Assert.True(Interpreter.Find("Lamp").activeSelf);
                run.Run("call Vis:ObjectVisibility2.Toggle");
                Assert.Equal(0f, Alpha(run, "Model/A"));
                run.Run("call Vis:ObjectVisibility2.Toggle");
                Assert.Equal(1f, Alpha(run, "Model/A"));
                // After repeated hide, show and toggle calls, A still holds the first converted
                // instance, so conversion is not repeated.
                Assert.Same(faded, Mat(run, "Model/A"));
                // Checks that none of the calls logged an exception to the interpreter output.
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        [Fact]
        public void J22_ConvertMaterialShaderRemapConvertsMatchingMaterialsWhileHiddenAndSwapsBackOnShow()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Scene);
                // C gets a shader named "Unlit", and the remap has a single entry keyed on A's
                // shader, so only the A/B material matches. A swap-material post setter paired
                // with a match-any filter handles the swap back on `Show`.
                run.Run("set Model/C:MeshRenderer.m_Materials.0.shader new Shader",
                    "set Model/C:MeshRenderer.m_Materials.0.shader.name \"Unlit\"",
                    "add Vis ConvertMaterialShaderRemap",
                    "set Vis:ConvertMaterialShaderRemap._shaderRemap [new PairShaderShader]",
                    "set Vis:ConvertMaterialShaderRemap._shaderRemap.0._key @Model/A:MeshRenderer.m_Materials.0.shader",
                    "set Vis:ConvertMaterialShaderRemap._shaderRemap.0._value new Shader",
                    "set Vis:ConvertMaterialShaderRemap._shaderRemap.0._value.name \"Transparent\"",
                    "add Vis MaterialPropertySetterFloatSetupMatchAny",
                    "add Vis MaterialPropertySetterFloatSetupSwapMaterial",
                    "set Vis:MaterialPropertySetterFloatSetupSwapMaterial._match @Vis:MaterialPropertySetterFloatSetupMatchAny",
                    "set Vis:ObjectVisibilityConsumerMaterials._postSetterTemplates [@Vis:MaterialPropertySetterFloatSetupSwapMaterial]",
                    "set Vis:ObjectVisibilityConsumerMaterials._materialSelecter @Vis:MaterialSelecterGameObject",
                    "set Vis:ObjectVisibilityConsumerMaterials._materialConverter @Vis:ConvertMaterialShaderRemap",
                    "frames 1");
                // Both originals are kept so the test can check identity later: A's must return on
                // `Show`, and C's must never change.
                Material original = Mat(run, "Model/A");
                Material unlit = Mat(run, "Model/C");

                // While hidden, A and B share one converted material with the "Transparent"
                // shader, faded to alpha 0. C has no remap entry, so it keeps its material, and
                // the converter logs that it has no instance to add.
                run.Run("call Vis:ObjectVisibility2.Hide");
                Assert.Equal("Transparent", Mat(run, "Model/A").shader.name);
                Assert.Same(Mat(run, "Model/A"), Mat(run, "Model/B"));
                Assert.Equal(0f, Alpha(run, "Model/B"));
                Assert.Same(unlit, Mat(run, "Model/C"));
                Assert.Contains("no material instance to add for Material: New Material", run.Output);

                // `Show` puts the original asset back on both A and B. Hiding again must convert
                // once more, which shows the swap back does not leave the remap inactive.
                run.Run("call Vis:ObjectVisibility2.Show");
                Assert.Same(original, Mat(run, "Model/A"));
                Assert.Same(original, Mat(run, "Model/B"));
                run.Run("call Vis:ObjectVisibility2.Hide");
                Assert.Equal("Transparent", Mat(run, "Model/B").shader.name);
            }
        }

        // A post setter match that reads the references: materials that more than one renderer shares.
        public class MaterialPropertySetterFloatSetupMatchShared : MaterialPropertySetterFloatSetupMatch
        {
            /// <summary>
            /// Matches only when more than one selection references the material. With `Scene` that
            /// is the asset shared by A and B; C, referenced once, fails. A null reference list
            /// also fails.
            /// </summary>
            public override bool Match(Material material, IEnumerable<MaterialSelection> references, MaterialFloatSetter setter)
            {
                return references != null && references.Count() > 1;
            }
        }

        [Fact]
        public void J22_APostSetterMatchedByTheReferencesReachesThem()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Scene);
                // The set-active post setter is filtered by the shared-reference match above. On
                // `Hide`, the GameObjects of both A and B must be deactivated, while C stays
                // active.
                run.Run("add Vis MaterialPropertySetterFloatSetupMatchShared",
                    "add Vis MaterialPropertySetterFloatSetupSetActiveGameObject",
                    "set Vis:MaterialPropertySetterFloatSetupSetActiveGameObject._match @Vis:MaterialPropertySetterFloatSetupMatchShared",
                    "set Vis:ObjectVisibilityConsumerMaterials._postSetterTemplates [@Vis:MaterialPropertySetterFloatSetupSetActiveGameObject]",
                    "set Vis:ObjectVisibilityConsumerMaterials._materialSelecter @Vis:MaterialSelecterGameObject",
                    "frames 1",
                    "call Vis:ObjectVisibility2.Hide");
                Assert.False(Interpreter.Find("Model/A").activeSelf);
                Assert.False(Interpreter.Find("Model/B").activeSelf);
                Assert.True(Interpreter.Find("Model/C").activeSelf);
            }
        }

        [Fact]
        public void J22_UniqueSelectionGivesEachReferenceItsOwnCopyAndExcludedRenderersKeepTheirMaterial()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Scene);
                // `Sel/C` selects only `Model/C` (no children). The include/exclude selecter takes
                // everything under `Model` minus that, and it is set as the unique selecter, so
                // each selected renderer should receive its own converted copy.
                run.Run("new Sel/C MaterialSelecterGameObject",
                    "set Sel/C:MaterialSelecterGameObject._gameObject @Model/C",
                    "set Sel/C:MaterialSelecterGameObject._includeChildren false",
                    "add Vis MaterialSelecterIncludeExclude",
                    "add Vis ConvertMaterialSimple",
                    "set Vis:MaterialSelecterIncludeExclude._include [@Vis:MaterialSelecterGameObject]",
                    "set Vis:MaterialSelecterIncludeExclude._exclude [@Sel/C:MaterialSelecterGameObject]",
                    "set Vis:ObjectVisibilityConsumerMaterials._materialSelecterUnique @Vis:MaterialSelecterIncludeExclude",
                    "set Vis:ObjectVisibilityConsumerMaterials._materialConverter @Vis:ConvertMaterialSimple",
                    "frames 1");
                Material own = Mat(run, "Model/C");

                // A and B now get separate copies even though they started with one asset, and
                // both are faded to 0. The excluded C keeps its own material at alpha 1.
                run.Run("call Vis:ObjectVisibility2.Hide");
                Assert.NotSame(Mat(run, "Model/A"), Mat(run, "Model/B"));
                Assert.Equal(0f, Alpha(run, "Model/A"));
                Assert.Equal(0f, Alpha(run, "Model/B"));
                Assert.Same(own, Mat(run, "Model/C"));
                Assert.Equal(1f, Alpha(run, "Model/C"));

                // a unique selection without a converter shares the asset and says so
                run.Run("new Vis2 ObjectVisibility2 ObjectVisibilityConsumerMaterials",
                    "set Vis2:ObjectVisibilityConsumerMaterials._materialSelecterUnique @Sel/C:MaterialSelecterGameObject",
                    "set Vis2:ObjectVisibilityConsumerMaterials._setterTemplateDefault @Vis:ObjectVisibilityConsumerMaterials._setterTemplateDefault",
                    "set Vis2:ObjectVisibility2._consumer [@Vis2:ObjectVisibilityConsumerMaterials]",
                    "call Vis2:ObjectVisibility2.Hide");
                // With no converter, `Vis2` writes onto C's asset directly. The same object now
                // reads alpha 0, and a warning is logged.
                Assert.Same(own, Mat(run, "Model/C"));
                Assert.Equal(0f, own.GetColor("_Color").a);
                Assert.Contains("unique materials requested but no converter set", run.Output);
            }
        }

        [Fact]
        public void J22_RemappedAlphaThresholdAndRenderModeFollowTheVisibility()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Scene);
                // The materials consumer remaps the visibility value into the range 0.5 to 1,
                // while the `Lamp` consumer is active only from 0.5 upwards. The render-type post
                // setter uses `Fade` with a queue offset of 5 when transparent.
                run.Run("new Lamp",
                    "add Vis ObjectVisibilityConsumerGameObjectActive",
                    "set Vis:ObjectVisibilityConsumerGameObjectActive._gameObject @Lamp",
                    "set Vis:ObjectVisibilityConsumerGameObjectActive._activeThreshold 0.5",
                    "set Vis:ObjectVisibilityConsumerMaterials._remapValue true",
                    "set Vis:ObjectVisibilityConsumerMaterials._remapRange._key 0.5",
                    "set Vis:ObjectVisibilityConsumerMaterials._remapRange._value 1",
                    "add Vis MaterialPropertySetterFloatSetupMatchAny",
                    "add Vis MaterialPropertySetterFloatSetupRenderTYype",
                    "set Vis:MaterialPropertySetterFloatSetupRenderTYype._match @Vis:MaterialPropertySetterFloatSetupMatchAny",
                    "set Vis:MaterialPropertySetterFloatSetupRenderTYype._renderTypeTransparent Fade",
                    "set Vis:MaterialPropertySetterFloatSetupRenderTYype._renderQueueOffsetTransparent 5",
                    "set Vis:ObjectVisibilityConsumerMaterials._postSetterTemplates [@Vis:MaterialPropertySetterFloatSetupRenderTYype]",
                    "set Vis:ObjectVisibilityConsumerMaterials._materialSelecter @Vis:MaterialSelecterGameObject",
                    "set Vis:ObjectVisibility2._consumer [@Vis:ObjectVisibilityConsumerMaterials; @Vis:ObjectVisibilityConsumerGameObjectActive]",
                    "frames 1",
                    "set Vis:ObjectVisibility2.Alpha 0.4");
                // Worked case: an alpha of 0.4 remapped gives 0.5 + 0.4 × (1 − 0.5) = 0.7. The
                // material becomes transparent, with queue 3000 + 5 = 3005, the `_ALPHABLEND_ON`
                // keyword and `_SrcBlend` set to Unity's `BlendMode.SrcAlpha` (5). `Lamp` is
                // judged on the raw 0.4, which is below its threshold of 0.5; the remapped 0.7
                // would be above it.
                Material material = Mat(run, "Model/A");
                Assert.Equal(0.7f, material.GetColor("_Color").a, 4);
                Assert.Equal(3005, material.renderQueue);
                Assert.Contains("_ALPHABLEND_ON", material.shaderKeywords);
                Assert.Equal(5f, material.GetFloat("_SrcBlend"));
                Assert.False(Interpreter.Find("Lamp").activeSelf);

                // At 0.5 `Lamp` turns on, so the threshold comparison includes equality. `Show`
                // then returns the material to opaque settings: alpha 1, queue 2000, no keywords
                // and `_SrcBlend` set to `BlendMode.One` (1).
                run.Run("set Vis:ObjectVisibility2.Alpha 0.5");
                Assert.True(Interpreter.Find("Lamp").activeSelf);
                run.Run("call Vis:ObjectVisibility2.Show");
                Assert.Equal(1f, material.GetColor("_Color").a);
                Assert.Equal(2000, material.renderQueue);
                Assert.Empty(material.shaderKeywords);
                Assert.Equal(1f, material.GetFloat("_SrcBlend"));
            }
        }

        [Fact]
        public void J22_MaterialSetPropertyCreatesItsMaterialFromThePrefabAndSetsOnlyItsProperties()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // The float property name "_Unknown" does not exist on the prefab material. The
                // texture offset call carries only two components, which the asserts below read
                // back from `_MainTex`.
                run.Run("new Screen MaterialSetProperty",
                    "set Screen:MaterialSetProperty._bCreateFromPrefab true",
                    "set Screen:MaterialSetProperty._materialPrefab new Material",
                    "set Screen:MaterialSetProperty._sColorProperty \"_Color\"",
                    "set Screen:MaterialSetProperty._sFloatProperty \"_Unknown\"",
                    "call Screen:MaterialSetProperty.SetColor 1,0,0,0.5",
                    "call Screen:MaterialSetProperty.SetFloat 3",
                    "call Screen:MaterialSetProperty.SetTextureOffset 0.25,0");
                // Reads the component's fields back through the interpreter, which is how the test
                // reaches the material the component created.
                Material material = (Material)Interpreter.Parse("@Screen:MaterialSetProperty._material", typeof(Material));
                Material prefab = (Material)Interpreter.Parse("@Screen:MaterialSetProperty._materialPrefab", typeof(Material));
                // The component works on a copy of the prefab. The color and offset land on that
                // copy, `SetFloat` does not add the unknown property, and the prefab keeps the
                // default white `_Color`.
                Assert.NotSame(prefab, material);
                Assert.Equal(new Color(1, 0, 0, 0.5f), material.GetColor("_Color"));
                Assert.Equal(new Vector2(0.25f, 0), material.GetTextureOffset("_MainTex"));
                Assert.False(material.HasProperty("_Unknown"));
                Assert.Equal(Color.white, prefab.GetColor("_Color"));

                // Unity destroys objects after a delay, so frames run before the check. The `==`
                // null comparison uses Unity's overloaded operator, which is true for a destroyed
                // material; the created material must go when its owner is destroyed.
                run.Run("destroy Screen", "frames 2");
                Assert.True(material == null);
            }
        }
    }
}
