/*
 * Drives a scripted player through configurator scenes and checks what it shows. Each test builds
 * its scene from text commands passed to PlayerRun.Run, then plays mouse input and reads texts,
 * selected values and active objects back. Content copies the server content and points the static
 * EngineHost.DataPath at it while the command list is built, which is before any command runs;
 * Dispose clears that path after each test. Widget, Choose and DragHandle produce the command
 * lists for a selection widget, a click on one of its items and a handle drag. Battery and Modules
 * join these into the two configurator scenes.
 */
using System;
using System.IO;
using System.Linq;
using NordaVan.Albevex.TBatteryConfigurator;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using NordaVan.TCoreUI.TUI;
using NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // J33 battery configurator, J34 module configurator. The chapters' content comes from the update server stand-in's folder,
    // copied to the run's own <app>/content beside <app>/Player_Data and loaded by the app's ResourceManagerInterface.
    // Choices are made as the user makes them: clicking items of the vertical selection widgets, dragging the matrix handle
    // (a UI handle that a UILink2DToTransform keeps on the 3D handle target).
    public class ConfiguratorTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so the static
        /// path set by Content does not carry over into the next test.
        /// </summary>
        public void Dispose() => EngineHost.DataPath = null;

        /// <summary>
        /// Battery and Modules call this while they build their command arrays, so the copy and the
        /// DataPath change happen before run.Run executes the ResourceManagerInterface commands
        /// that read from that path.
        /// </summary>
        static string[] Content(PlayerRun run)
        {
            string app = Path.Combine(run.PersistentDataPath, "app");
            PlayerRun.CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerContent"), Path.Combine(app, "content"));
            // Player_Data sits beside the copied content folder under the same app directory. This
            // is the layout that the class comment says the app loads from.
            EngineHost.DataPath = Path.Combine(app, "Player_Data");
            // Creates the resource manager, adds and verifies its resources, and waits 12 frames.
            // The shared UI commands are appended after that wait.
            return new[] { "new Resources ResourceManagerInterface", "call Resources:ResourceManagerInterface.AddResources",
                "call Resources:ResourceManagerInterface.Verify", "frames 12" }.Concat(UI).ToArray();
        }

        // The event system and canvas, the widgets' item prefab (a button whose click selects its item) and the matrix handle.
        static readonly string[] UI =
        {
            "new ES EventSystem StandaloneInputModule", "new Canvas Canvas CanvasScaler GraphicRaycaster",
            "new Prefabs/Item Image Button VerticalSelectionWidgetUIItem", "set Prefabs/Item:RectTransform.sizeDelta 200,40",
            "new Prefabs/Item/Label Text", "set Prefabs/Item:VerticalSelectionWidgetUIItem._text @Prefabs/Item/Label:Text",
            "listen Prefabs/Item:Button.onClick Prefabs/Item:VerticalSelectionWidgetUIItem.OnClicked",
            "new Canvas/Handle Image UIHandle", "set Canvas/Handle:RectTransform.sizeDelta 40,40"
        };

        // A 200×200 vertical selection widget at x from the screen centre, 300 up, its items laid out top down, with its item selection.
        static string[] Widget(string name, string selection, int x) => new[] { "new Canvas/" + name + " RectTransform VerticalLayoutGroup VerticalSelectionWidget " + selection }
            .Concat(Set("Canvas/" + name + ":RectTransform", "sizeDelta 200,200", "anchoredPosition " + x + ",300"))
            .Concat(Set("Canvas/" + name + ":VerticalSelectionWidget", "_itemContainer @Canvas/" + name + ":RectTransform", "_itemPrefab @Prefabs/Item"))
            .Concat(Set("Canvas/" + name + ":" + selection, "_verticalSelectionWidget @Canvas/" + name)).ToArray();

        // Clicks item index of count in the widget at x.
        static string[] Choose(int x, int index, int count)
        {
            // Takes 960 as the horizontal screen centre. The widget's top is taken as 940: a
            // 200-high widget anchored 300 above a 540 centre. Each item gets a band of 200/count
            // pixels, and the click goes to the middle of its band. Example: index 1 of 2 gives
            // 940 − 1.5 × 100 = 790. Index 0 of 3 gives 906.67, which the int cast truncates to
            // 906.
            string at = " " + (960 + x) + " " + (int)(940 - (index + 0.5f) * 200 / count);
            // Press and release happen at the same point, so the item's button sees a click. The
            // extra frame gives the selection time to update before the caller reads values.
            return new[] { "mouse 0 down" + at, "mouse 0 up" + at, "frames 1" };
        }

        // A drag with the left button from the UI handle to the screen point, in four moves.
        static string[] DragHandle(PlayerRun run, Vector2 to)
        {
            // The handle's current position is used directly as the screen point where the drag
            // starts.
            Vector2 from = run.Get<RectTransform>("Canvas/Handle").position;
            // Lerp at i/4 for i = 1..4 yields three intermediate points and then the target
            // itself. The last move therefore lands exactly where the button is released. Two
            // frames follow so the drag handlers can update the matrix.
            return new[] { "mouse 0 down " + from.x + " " + from.y }
                .Concat(Enumerable.Range(1, 4).Select(i => Vector2.Lerp(from, to, i / 4f)).Select(p => "move " + p.x + " " + p.y))
                .Concat(new[] { "mouse 0 up " + to.x + " " + to.y, "frames 2" }).ToArray();
        }

        /// <summary>
        /// The camera stays inactive until its Camera, CameraFly and position are all set, so it
        /// only becomes enabled once fully configured. The Modules test finds it again by the name
        /// Cam to project world points to the screen.
        /// </summary>
        static string[] FrontCamera(string position) =>
            new[] { "new Cam", "active Cam false", "add Cam Camera", "add Cam CameraFly", "set Cam:Transform.position " + position, "active Cam true" };

        static string TextOf(PlayerRun run, string path) => run.Get<Text>(path).text;

        // "set <target>.<field value>" for each
        static string[] Set(string target, params string[] fieldValues) => fieldValues.Select(f => "set " + target + "." + f).ToArray();

        #region J39 vertical selection widget

        /// <summary>
        /// GetComponentsInChildren returns the item labels in hierarchy order, which is the order
        /// the vertical layout stacks them. The joined string therefore shows the items top to
        /// bottom as displayed.
        /// </summary>
        static string Items(PlayerRun run) => string.Join(" ", run.Get<RectTransform>("Canvas/W").GetComponentsInChildren<Text>().Select(t => t.text));

        [Fact]
        public void J39_VerticalSelectionWidgetSortsItsItemsAndStepsByItsMode()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // The values are given as 2, 3, 1 and the ordering is set to Descending. Two
                // frames pass so the items are created on start and sorted before anything is
                // read.
                run.Run(UI.Concat(Widget("W", "FloatItemSelection", 0)).Concat(Set("Canvas/W:FloatItemSelection", "_values [2; 3; 1]", "_initalizeOnStart true"))
                    .Concat(new[] { "set Canvas/W:VerticalSelectionWidget._ordering Descending", "frames 2" }).ToArray());
                FloatItemSelection selection = run.Get<FloatItemSelection>("Canvas/W");
                // Invokes a widget method by name through the command runner and returns the
                // selection's value afterwards, so each step can be checked as a number.
                Func<string, float> after = call => { run.Run("call Canvas/W:VerticalSelectionWidget." + call); return selection.GetValue(); };
                // The display order comes from the ordering, not from the order in which the
                // values were given.
                Assert.Equal("3 2 1", Items(run));
                // the first item set is selected; Clamp stops at the ends, Repeat wraps around
                Assert.Equal(2f, selection.GetValue());
                // In the descending list 3 2 1, the next item after 2 is 1. A second step stays on
                // 1 because the list ends there.
                Assert.Equal(new[] { 1f, 1f }, new[] { after("SetNextItem"), after("SetNextItem") });
                // Clicking the top item of three selects 3, the first entry in the descending
                // display.
                run.Run(Choose(0, 0, 3));
                // Stepping back from the top item 3 leaves it on 3.
                Assert.Equal(3f, after("SetPreviousItem"));
                run.Run("set Canvas/W:VerticalSelectionWidget._getNextMode Repeat");
                // From 3 at the top, the previous item wraps to 1 at the bottom. From 1, the next
                // item wraps back to 3.
                Assert.Equal(new[] { 1f, 3f }, new[] { after("SetPreviousItem"), after("SetNextItem") });
                // The property setter is called through the same helper; its returned value is
                // ignored and only the re-sort matters.
                after("set_Ordering Ascending");
                Assert.Equal("1 2 3", Items(run));
            }
        }

        #endregion

        #region J33 battery configurator

        /// <summary>
        /// Each name is both an object under Out and the suffix of a _text field on the value
        /// display. Shown reads them in this order.
        /// </summary>
        static readonly string[] Outputs = { "Packs", "Width", "Height", "Capacity", "Autarky", "Topology" };

        // The configurator's model, controls and views, three widgets, the output texts, the rack's 3D handle items, pack and
        // top matrices (rack 4 rows × 2 columns of 650×250 mm packs, from the content), seen from the front.
        static string[] Battery(PlayerRun run) => Content(run)
            .Concat(Widget("Insolation", "IntItemSelection", -400)).Concat(Widget("Power", "IntItemSelection", 0))
            .Concat(Widget("Consumption", "IntItemSelection", 400)).Concat(FrontCamera("0.7,1,-4"))
            .Append("new Battery ChapterBatteryConfigurator BatteryConfiguratorModelComponent BatteryInputValuesControl BatteryOutputValuesControl BatteryMatrixControl")
            .Concat(Set("Battery:BatteryConfiguratorModelComponent", "_chapterBatteryConfigurator @Battery"))
            .Concat(Set("Battery:BatteryInputValuesControl", "_chapterBatteryConfigurator @Battery"))
            .Concat(Set("Battery:BatteryOutputValuesControl", "_batteryInputValuesControl @Battery"))
            .Concat(new[]
            {
                "new Rack/X", "set Rack/X:Transform.position 1,0,0", "new Rack/Y", "set Rack/Y:Transform.position 0,1,0", "new Rack/Z",
                "set Rack/Z:Transform.position 0,0,-1", "new Rack/HandleTarget", "new Prefabs/Pack", "new Prefabs/Top",
                "new Rack/Packs BatteryMatrixAC1Packs", "new Rack/Top BatteryMatrixAC1Top", "new Rack/Handle BatteryMatrixUIHandle",
                "set Rack/Packs:BatteryMatrixAC1Packs._prefab @Prefabs/Pack", "set Rack/Top:BatteryMatrixAC1Top._prefab @Prefabs/Top",
                "listen Canvas/Handle:UIHandle._onDragStart Rack/Handle:BatteryMatrixUIHandle.HandleUIDragStart",
                "listen Canvas/Handle:UIHandle._onDrag Rack/Handle:BatteryMatrixUIHandle.HandleUIDrag",
                "new Link UILink2DToTransform", "new Out/Hint Text UILocalisedText",
                "new Views BatteryInputValuesDisplay BatteryConfiguratorCalculation BatteryConfiguratorValueDisplay BatteryConfiguratorHintText"
            })
            .Concat(Set("Rack/Handle:BatteryMatrixUIHandle", "_batteryMatrixControl @Battery", "_axisZ @Rack/Z", "_transformHandleTarget @Rack/HandleTarget"))
            .Concat(new[] { "Packs:BatteryMatrixAC1Packs", "Top:BatteryMatrixAC1Top", "Handle:BatteryMatrixUIHandle" }
                .SelectMany(m => Set("Rack/" + m, "_root @Rack", "_axisX @Rack/X", "_axisY @Rack/Y")))
            .Concat(Set("Link:UILink2DToTransform", "_transformUITarget @Canvas/Handle", "_transformTarget @Rack/HandleTarget"))
            .Concat(Set("Views:BatteryInputValuesDisplay", "_selectionInsolation @Canvas/Insolation", "_selectionSystemPower @Canvas/Power",
                "_selectionConsumption @Canvas/Consumption", "_batteryInputValuesControl @Battery"))
            .Concat(Set("Views:BatteryConfiguratorCalculation", "_batteryOutputValuesControl @Battery", "_chapterBatteryConfigurator @Battery"))
            .Concat(Set("Views:BatteryConfiguratorHintText", "_uiLocalisedText @Out/Hint"))
            .Concat(Outputs.SelectMany(o => new[] { "new Out/" + o + " Text", "set Views:BatteryConfiguratorValueDisplay._text" + o + " @Out/" + o }))
            .Append("frames 3").ToArray();

        /// <summary>
        /// Example: "2 0.65 0.73 5.12 54 AC-1" reads as packs, width, height, capacity, autarky and
        /// topology. Capacity 5.12 is 2 × 2560 Wh.
        /// </summary>
        static string Shown(PlayerRun run) => string.Join(" ", Outputs.Select(o => TextOf(run, "Out/" + o)));

        /// <summary>
        /// Counts the active objects in both the pack matrix and the top matrix. The tests expect
        /// this count to equal the Packs output.
        /// </summary>
        static int PacksShown(PlayerRun run) =>
            run.Get<BatteryMatrixAC1Packs>("Rack/Packs").Instances.Concat(run.Get<BatteryMatrixAC1Top>("Rack/Top").Instances).Count(p => p.activeSelf);

        [Fact]
        public void J33_ChosenInsolationPowerAndConsumptionGiveTheAutarkyAndTheHandleDragSetsRowsAndColumns()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // Battery(run) copies the content and sets DataPath before Run executes the
                // returned commands.
                run.Run(Battery(run));
                // content defaults: insolation 1000, power 6, consumption 3500; 2 rows × 1 column: 2 packs of 2560 Wh
                Assert.Equal("2 0.65 0.73 5.12 54 AC-1", Shown(run));
                // The number of visible 3D packs matches the packs figure shown.
                Assert.Equal(2, PacksShown(run));

                // Clicks the lower of two items in the widget at x and returns the autarky text,
                // so each choice's effect can be read at once.
                Func<int, string> choose = x => { run.Run(Choose(x, 1, 2)); return TextOf(run, "Out/Autarky"); };
                // power 10, consumption 5000, then insolation 1100, which keeps the chosen power and consumption
                Assert.Equal(new[] { "61", "51", "52" }, new[] { choose(0), choose(400), choose(-400) });
                // Confirms that the later insolation click did not reset the power and consumption
                // chosen before it.
                Assert.Equal("10 5000", run.Get<IntItemSelection>("Canvas/Power").GetValue() + " " + run.Get<IntItemSelection>("Canvas/Consumption").GetValue());

                // the nearest handle item to the pointer, up right: 4 rows × 2 columns
                run.Run(DragHandle(run, new Vector2(1900, 1060)));
                // 8 packs × 2560 Wh = 20480 Wh, shown as 20.48. The autarky of 67 reflects the
                // widget choices made earlier in this test.
                Assert.Equal("8 1.35 1.25 20.48 67 AC-1", Shown(run));
                Assert.Equal(8, PacksShown(run));
                // The hint key belongs to the AC-1 topology. The AC-3 test expects the _AC3 key
                // instead.
                Assert.Equal("C_BATTERYCONFIG_NOTE", run.Get<UILocalisedText>("Out/Hint").ID);
                // The run's log must contain no exception entries, even if every value above
                // matched.
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        [Fact]
        public void J33_TheMatrixKeepsTwoRowsAtLeastAndTheAC3TopologyHasNoCapacityNorAutarky()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Battery(run));
                // The matrix is first grown toward the upper right so that the following drag has
                // something to shrink.
                run.Run(DragHandle(run, new Vector2(1900, 1060)));
                // Dragging to the lower left corner returns to the starting 2 packs and their
                // values, not to fewer.
                run.Run(DragHandle(run, new Vector2(20, 20)));
                Assert.Equal("2 0.65 0.73 5.12 54 AC-1", Shown(run));

                // Topology is set directly on the input control, bypassing the matrix.
                run.Run("call Battery:BatteryInputValuesControl.SetTopology AC-3", "frames 1");
                // Under AC-3 the capacity and autarky outputs show a dash, while packs and size
                // stay the same.
                Assert.Equal("2 0.65 0.73 - - AC-3", Shown(run));
                Assert.Equal("C_BATTERYCONFIG_NOTE_AC3", run.Get<UILocalisedText>("Out/Hint").ID);
                // a matrix change picks the topology from its size again
                run.Run(DragHandle(run, new Vector2(1900, 1060)));
                // The topology goes back to AC-1 after the drag. Autarky is 65 here, against 67 in
                // the other J33 test, because these widgets keep their content defaults.
                Assert.Equal("8 1.35 1.25 20.48 65 AC-1", Shown(run));
            }
        }

        #endregion

        #region J34 module configurator

        // The chapter with its three widgets (power per module, insolation, bifaciality) feeding the specs, the N×M
        // configurator (1..6 × 1..4, starting at 2 × 2) feeding the specs, the module matrix (1.15 m × 1.74 m steps) and
        // the handle, seen from the front.
        static string[] Modules(PlayerRun run) => Content(run)
            .Concat(Widget("PowerPerModule", "FloatItemSelection", -400)).Concat(Widget("Insolation", "FloatItemSelection", 0))
            .Concat(Widget("Bifaciality", "FloatItemSelection", 400)).Concat(FrontCamera("3.45,3.5,-10"))
            .Concat(new[] { "new Specs UIModuleConfiguratorSpecs", "new Out/Notice", "set Specs:UIModuleConfiguratorSpecs._goBifacialityNotice @Out/Notice" })
            .Concat(SpecOutputs.SelectMany(o => new[] { "new Out/" + o + " Text", "set Specs:UIModuleConfiguratorSpecs._" + char.ToLower(o[0]) + o.Substring(1) + " @Out/" + o }))
            .Concat(new[] { "PowerPerModule:set_PowerPerModule", "Insolation:set_InsolationValue", "Bifaciality:set_Bifaciality" }.Select(w =>
                "listen Canvas/" + w.Split(':')[0] + ":FloatItemSelection._valueChanged Specs:UIModuleConfiguratorSpecs." + w.Split(':')[1]))
            .Concat(new[]
            {
                "new Roof/X", "set Roof/X:Transform.position 1.15,0,0", "new Roof/Y", "set Roof/Y:Transform.position 0,1.74,0",
                "new Prefabs/Module", "new Roof/Modules ModuleMatrix",
                "new Matrix NxMMatrixConfigurator NxMMatrixConfiguratorConfigure ModuleConfiguratorHandleUI UILink2DToTransform",
                "listen Matrix:NxMMatrixConfigurator._matrixChanged Specs:UIModuleConfiguratorSpecs.HandleMatrixChanged",
                "listen Matrix:NxMMatrixConfigurator._matrixChanged Roof/Modules:ModuleMatrix.HandleMatrixChanged",
                "listen Matrix:NxMMatrixConfigurator._matrixChanged Matrix:ModuleConfiguratorHandleUI.HandleMatrixChanged",
                "listen Canvas/Handle:UIHandle._onDragStart Matrix:ModuleConfiguratorHandleUI.HandleUIDragStart",
                "listen Canvas/Handle:UIHandle._onDrag Matrix:ModuleConfiguratorHandleUI.HandleUIDrag", "new Chapter ChapterModuleConfigurator"
            })
            .Concat(Set("Roof/Modules:ModuleMatrix", "_prefab @Prefabs/Module", "_root @Roof", "_axisX @Roof/X", "_axisY @Roof/Y"))
            .Concat(Set("Matrix:NxMMatrixConfiguratorConfigure", "_n 2", "_m 2", "_nRange._key 1", "_nRange._value 6", "_mRange._key 1",
                "_mRange._value 4", "matrixConfigurator @Matrix"))
            .Concat(Set("Matrix:ModuleConfiguratorHandleUI", "_nxMMatrixConfigurator @Matrix", "_moduleMatrix @Roof/Modules", "_uILink2DToTransform @Matrix"))
            .Concat(Set("Matrix:UILink2DToTransform", "_transformUITarget @Canvas/Handle", "_transformTarget @Roof"))
            .Concat(Set("Chapter:ChapterModuleConfigurator", "_uiModuleConfiguratorSpecs @Specs", "_floatItemSelectionPowerPerModule @Canvas/PowerPerModule",
                "_floatItemSelectionInsolation @Canvas/Insolation", "_floatItemSelectionBifaciality @Canvas/Bifaciality"))
            .Concat(new[] { "frames 1", "call Matrix:NxMMatrixConfiguratorConfigure.Set", "frames 2" }).ToArray();

        /// <summary>
        /// Modules derives each field name from these: "_" plus the name with a lower-case first
        /// letter, so Yield30years becomes _yield30years.
        /// </summary>
        static readonly string[] SpecOutputs = { "Power", "Yield", "Yield30years", "DimensionsX", "DimensionsY" };

        /// <summary>
        /// Example: "1.60 1,600 44,160 2.28 3.46" reads as power, yield, 30-year yield, and X and Y
        /// dimensions.
        /// </summary>
        static string Specs(PlayerRun run) => string.Join(" ", SpecOutputs.Select(o => TextOf(run, "Out/" + o)));

        /// <summary>
        /// Counts only active instances, so modules outside the chosen N × M are not counted.
        /// </summary>
        static int ModulesShown(PlayerRun run) => run.Get<ModuleMatrix>("Roof/Modules").Instances.Count(m => m.activeSelf);

        [Fact]
        public void J34_ANByMChoiceGivesPowerYieldAndDimensionsAndShowsThatManyModules()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // Modules runs NxMMatrixConfiguratorConfigure.Set after one frame, so the 2 × 2
                // start is applied before anything is read.
                run.Run(Modules(run));
                // defaults from the content: 400 Wp per module, 1000 kWh/kWp, bifaciality 0; 2 × 2 modules of 1.13 m × 1.72 m, 2 cm apart
                Assert.Equal("1.60 1,600 44,160 2.28 3.46", Specs(run));
                Assert.Equal(4, ModulesShown(run));

                // The module at (3, 2) already exists before the drag. Its position is projected
                // through Cam so the handle can be dragged onto it.
                Transform module = run.Get<ModuleMatrix>("Roof/Modules").GetObjectInstance(3, 2).transform;
                run.Run(DragHandle(run, run.Get<Camera>("Cam").WorldToScreenPoint(module.position)));
                // The result is 4 columns × 3 rows, so (3, 2) are zero-based column and row. 12 ×
                // 400 Wp gives 4.80. Width is 4 × 1.13 + 3 × 0.02 = 4.58 and height is 3 × 1.72 +
                // 2 × 0.02 = 5.20. The 30-year yield is three times 44,160.
                Assert.Equal("4.80 4,800 132,480 4.58 5.20", Specs(run));
                Assert.Equal(12, ModulesShown(run));
                // After the drag, the link follows the module the handle was dropped on rather
                // than the roof root.
                Assert.Same(module, run.Get<UILink2DToTransform>("Matrix").TransformTarget);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        [Fact]
        public void J34_WidgetChoicesRecalculateTheBifacialityNoticeShowsOnceAndTheMatrixStaysInItsRange()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Modules(run));
                Func<bool> notice = () => run.Get<Transform>("Out/Notice").gameObject.activeSelf;
                Assert.False(notice());
                // Picks the third of three items in the power and insolation widgets. Power goes
                // to 1.72 kWp, which is 430 Wp per module, and yield to 1.72 × 1100 = 1,892.
                run.Run(Choose(-400, 2, 3).Concat(Choose(0, 2, 3)).ToArray());
                // 52,219 is 44,160 scaled by 1,892 / 1,600. The dimensions stay the same because
                // the matrix did not change.
                Assert.Equal("1.72 1,892 52,219 2.28 3.46", Specs(run));
                // a bifaciality above 0 adds its share and shows the notice, the first time only
                run.Run(Choose(400, 2, 3));
                // Both power and yield rise by about a tenth: 1.72 to 1.89, and 1,892 to 2,081.
                Assert.Equal("1.89 2,081 57,441 2.28 3.46", Specs(run));
                Assert.True(notice());
                run.Run(Choose(400, 0, 3));
                // Choosing the first bifaciality item hides the notice again.
                Assert.False(notice());
                run.Run(Choose(400, 1, 3));
                // A later non-first choice does not bring the notice back.
                Assert.False(notice());

                // 9 × 0 lies outside both ranges, 1..6 and 1..4. It is clamped to the nearest
                // allowed values, 6 and 1.
                run.Run("call Matrix:NxMMatrixConfigurator.Set 9 0", "frames 1");
                Assert.Equal("6 1", run.Get<NxMMatrixConfigurator>("Matrix").N + " " + run.Get<NxMMatrixConfigurator>("Matrix").M);
                // The module matrix follows the clamped 6 × 1, not the requested values.
                Assert.Equal(6, ModulesShown(run));

                // a fixed spawn lays out columns × rows along its axes
                run.Run(new[] { "new Spawn MatrixSpawn" }.Concat(Set("Spawn:MatrixSpawn", "_prefab @Prefabs/Module", "_root @Spawn", "_axisX @Roof/X",
                    "_axisY @Roof/Y", "_rows 2", "_cols 3")).Append("frames 1").ToArray());
                // 2 rows × 3 columns gives six children under the spawn root.
                Assert.Equal(6, run.Get<Transform>("Spawn").childCount);
                // Clone names end in column x row. Column 2 lies at 2 × 1.15 = 2.3 along the X
                // axis and row 1 at 1.74 along Y, from a root at the origin.
                Assert.Equal(new Vector3(2.3f, 1.74f, 0), run.Get<Transform>("Spawn/Module(Clone)_2x1").position);
            }
        }

        #endregion
    }
}
