using System.Reflection;
using NordaVan.TCore.TShader.TImageEffects.TDepth;
using NordaVan.TCore.TUtilities;
using UnityEngine;
using Xunit;

namespace Tests
{
    // J17 (highlighting), J18 (depth under the pointer).
    public class GraphicsTests
    {
        // A highlight effect on the camera, found by its id through a HighlightObjectsInterface, as the app composes it.
        static readonly string[] HighlightScene =
        {
            "new Cam Camera HighlightObjectsCreaseOutline",
            "set Cam:HighlightObjectsCreaseOutline._id \"selection\"",
            "new Box MeshRenderer",
            "new Highlighter HighlightObjectsInterface",
            "set Highlighter:HighlightObjectsInterface._scriptID \"selection\"",
            "frames 1",
        };

        /// <summary>
        /// bool values come back as "True"/"False" text.
        /// </summary>
        const string EffectEnabled = "get Cam:HighlightObjectsCreaseOutline.enabled";

        [Fact]
        public void J17_HighlightItemAddedByIdEnablesTheEffectAndRemovingItDisablesIt()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(HighlightScene);
                // With no items the effect stays disabled.
                Assert.Equal("False", run.Run(EffectEnabled).Trim());
                Assert.Equal("True", run.Run("call Highlighter:HighlightObjectsInterface.AddItem @Box", "frames 1", EffectEnabled).Trim());
                Assert.Equal("False", run.Run("call Highlighter:HighlightObjectsInterface.RemoveItem @Box", "frames 1", EffectEnabled).Trim());
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // Items are kept per object: a hierarchy adds each of its objects and stays highlighted while one is left; the event
        // interface reaches the effect through persistent listeners; a proxy forwards to its effects; an unknown id changes nothing.
        [Fact]
        public void J17_ItemsAreKeptPerObjectAndReachTheEffectThroughEventsAndProxies()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(HighlightScene);
                run.Run("new Box/Child MeshRenderer", "new Events HighlightObjectsEventInterface",
                    "listen Events:HighlightObjectsEventInterface._onItemAdd Highlighter:HighlightObjectsInterface.AddItems",
                    "listen Events:HighlightObjectsEventInterface._onItemRemove Highlighter:HighlightObjectsInterface.RemoveItems",
                    "listen Events:HighlightObjectsEventInterface._onClear Highlighter:HighlightObjectsInterface.SetItems");

                // The hierarchy adds Box and Box/Child. Removing only Box leaves Box/Child, so the
                // effect stays enabled.
                run.Run("call Events:HighlightObjectsEventInterface.AddItemHierarchy @Box", "call Events:HighlightObjectsEventInterface.RemoveItemSingle @Box");
                Assert.Equal("True", run.Run(EffectEnabled).Trim());
                // Clear reaches SetItems through _onClear and leaves no items, so the effect turns
                // off.
                run.Run("call Events:HighlightObjectsEventInterface.Clear");
                Assert.Equal("False", run.Run(EffectEnabled).Trim());

                // The proxy's id is "proxy", so Other finds it and the proxy forwards to the
                // camera's effect.
                run.Run("new Proxy HighlightObjectsProxy", "set Proxy:HighlightObjectsProxy._id \"proxy\"",
                    "set Proxy:HighlightObjectsProxy._highlightObjects [@Cam:HighlightObjectsCreaseOutline]",
                    "new Other HighlightObjectsInterface", "set Other:HighlightObjectsInterface._scriptID \"proxy\"",
                    "new Nowhere HighlightObjectsInterface", "set Nowhere:HighlightObjectsInterface._scriptID \"unknown\"");
                // No effect or proxy has the id "unknown", so this changes nothing and must not
                // throw.
                run.Run("call Nowhere:HighlightObjectsInterface.AddItem @Box");
                Assert.Equal("False", run.Run(EffectEnabled).Trim());
                run.Run("call Other:HighlightObjectsInterface.AddItem @Box");
                Assert.Equal("True", run.Run(EffectEnabled).Trim());
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // DepthCamera is a C# singleton that outlives the engine's reset; each depth test starts and leaves it fresh.
        static void ForgetDepthCamera()
        {
            // The singleton's static "__instance" field is private, so it is set to null by
            // reflection.
            typeof(SingletonCSharp<DepthCamera>).GetField("__instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        // Static mode gives the configured point between the clip planes; raycast mode the view depth of the collider hit
        // under the pointer, and the configured point on a miss or for colliders outside the raycast layers.
        [Fact]
        public void J18_DepthComesBackInStaticAndRaycastModes()
        {
            // This reset, and the one in finally, keep a failed assert from leaving a DepthCamera
            // for the next test.
            ForgetDepthCamera();
            try
            {
                using (PlayerRun run = new PlayerRun())
                {
                    // No mode overrides, so _modeDefault decides. _onlySetOnce false lets the
                    // later SetValues calls apply again.
                    run.Run("new Cam Camera", "set Cam:Camera.nearClipPlane 1", "set Cam:Camera.farClipPlane 101",
                        "new Wall BoxCollider", "set Wall:Transform.position 0,0,10",
                        "new Depth DepthCameraInterface", "set Depth:DepthCameraInterface._modeOverrides []",
                        "set Depth:DepthCameraInterface._onlySetOnce false", "set Depth:DepthCameraInterface._defaultValueNearFarRatio 0.25",
                        "set Depth:DepthCameraInterface._modeDefault StaticCameraNearFar", "frames 1");
                    Camera camera = run.Get<Camera>("Cam");
                    Vector2 centre = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
                    // near + ratio × (far - near) = 1 + 0.25 × 100 = 26.
                    Assert.Equal(26f, DepthCamera.GetDepthStatic(camera, centre), 3);

                    run.Run("set Depth:DepthCameraInterface._modeDefault Raycast", "set Depth:DepthCameraInterface._raycastLayerMask.value 1",
                        "call Depth:DepthCameraInterface.SetValues");
                    // The wall's box collider is 1 deep at z 10, so the ray from the centre hits
                    // its face at 9.5.
                    Assert.Equal(9.5f, DepthCamera.GetDepthStatic(camera, centre), 3);
                    // The point (10, 10) lies beside the wall, so the ray misses and falls back to
                    // 26.
                    Assert.Equal(26f, DepthCamera.GetDepthStatic(camera, new Vector2(10f, 10f)), 3);

                    // Mask 2 is layer 1 only. The wall is on layer 0 (mask 1), so it is skipped
                    // and the static value 26 returns.
                    run.Run("set Depth:DepthCameraInterface._raycastLayerMask.value 2", "call Depth:DepthCameraInterface.SetValues", "frames 1");
                    Assert.Equal(26f, DepthCamera.GetDepthStatic(camera, centre), 3);
                    Assert.DoesNotContain("[Exception]", run.Output);
                }
            }
            finally
            {
                ForgetDepthCamera();
            }
        }
    }
}
