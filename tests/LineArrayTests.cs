using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Licensing;
using Xunit;

namespace Tests
{
    public class LineArrayTests
    {
        // A fly bar with two pick points and a ground stack, both for up to six "top" boxes.
        internal const string Definition = "BoxType=top;Top;in\nConnection=top;full;in:eq\nFilter=eq;EQ;flat\nWeight=top;50\nRigging=top;0 0 0;0.1 0 -0.4\n"
            + "Frame=fly;Fly bar;top,top,top\nFrameGeometry=fly;true;0 0 0;0 0 -0.1;1;-0.3 0 0,0.3 0 0\nFrame=stack;Stack;top,top\nFrameGeometry=stack;false;0 0 0;0 0 0.2;1\n"
            + "Splay=fly;fly;top;0\nSplay=fly;top;top;0,0.05,0.1\nSplay=stack;top;stack;0\nSplay=stack;top;top;0,0.05,0.1\n"
            + "Limit=fly;MaxBoxes;6\nLimit=fly;MinBoxes;2\n";

        // The definition with each box hung at the top of the one above (its end point at its top) and the first at the fly
        // bar's top: the array sounds as one source at its place, however its pick point tilts it.
        internal static readonly string OneSource = Definition.Replace("0.1 0 -0.4", "0 0 0").Replace("0 0 -0.1;1", "0 0 0;1");

        // The program reads a system only through the licence check, which refuses every file here, so the
        // view is built over the definition as its constructor builds it after the check.
        internal static SystemView View(string definition)
        {
            var view = new SystemView();
            typeof(SystemView).GetField("systemData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, GllDataTests.ReadDefinition(definition));
            foreach (string step in new[] { "BuildInputs", "BuildOrderedItems", "BuildFilters", "BuildOutputs", "BuildPatchTable" })
                typeof(SystemView).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, null);
            return view;
        }

        // The line array as its model and the plugin adapters see it: its system, block, track and source.
        internal class Array : LinearArray
        {
            private readonly s4sogll.LinearrayBlock block;
            public Array(SystemView view)
            {
                block = new s4sogll.SourceBuilder().CreateLinearray(view.SystemData);
                Owner = view;
                Track = new ResultFactory(new BoxCollectionFactory(new LinearArrayModelFactory(null), null, new GroupCabinetGainsSettings()), new FrameFactory()).ResolveItem(view, this);
                UpdateElements();
            }
            public override s4sogll.LinearrayBlock Clock => block;
            public override s4sogll.Channel Project => project ?? (project = block.CreateSource());
            public override s4sogll.TimedSample Origin => ((s4sogll.LinearraySource)Project).Definition.Elements[0];
            private s4sogll.Channel project;
            // The array's own notice rewrites the source's records from the track (Flush), which this one leaves out but
            // for its elements.
            public override void OnProjectChanged(object sender, Option option, BRASATRA.Focus.Model.ProjectChangedStage stage) { UpdateElements(); }
        }

        // "Add line array" as MainForm runs it, from behind the licence check: the library record through the converter, the
        // steps of SystemView(IMediaInfo) after its check, the container's builders as SoundSourceFactory2 calls them with
        // the sources' settings, then added at the default height and selected in one undo step.
        internal static LinearArray Place(ShellTests.Shell shell, string definition = Definition) => Place(shell.Scene, shell.History, shell.Container, shell.Converter, shell, definition);

        internal static LinearArray Place(MainForm main, string definition = Definition)
        {
            object Field(string name) => typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
            return Place((SoundScene)Field("_scene"), (Persistence2.UndoHistory)Field("_dispatcher"), (AudioCoverage.WindsorAppContainer)Field("_container"), (SystemDefinitionConverter)Field("_systemDefinitionConverter"), main, definition);
        }

        private static LinearArray Place(SoundScene scene, Persistence2.UndoHistory history, AudioCoverage.WindsorAppContainer container, SystemDefinitionConverter converter, object sender, string definition)
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes("Manufacturer=Acme\nModel=L1\nVersion=2\nKind=LineArray\n" + definition);
            var record = new s4syno.StandardItemFactory().CreateItem("L1", new FileBundles.SystemDefinitionWrapper(data, new System.Collections.Generic.Dictionary<string, byte[]>()), "Acme", "2", FileBundles.KnownDataTypes.Gll, "L1", "", new string[0],
                new System.Collections.Generic.Dictionary<string, string> { { "filename", "L1.gll" }, { "soundSourceType", "Line array" } }, new System.Collections.Generic.List<s4sy.ItemTag>(),
                new[] { new s4syno.StandardImageFactory().CreateImage(new System.Drawing.Bitmap(6, 3), System.Drawing.Imaging.ImageFormat.Png, "L1", new[] { "banner" }) });
            IMediaInfo media = converter.Convert(record);
            var view = new SystemView();
            typeof(SystemItemBase).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IMediaInfo) }, null).Invoke(view, new object[] { media });
            typeof(SystemView).GetField("systemData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, GllDataTests.ReadDefinition(definition));
            foreach (string step in new[] { "BuildDisplayColor", "BuildInputs", "BuildOrderedItems", "BuildKeyValues", "BuildDefaultKey", "BuildFilters", "BuildOutputs", "BuildPatchTable" })
                typeof(SystemView).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, null);
            var sources = (SoundArray)scene.SoundSourcesManager;
            object Setting(string name) => typeof(SoundArray).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sources);
            IEditableSoundSource source = container.GetContainer().Resolve<IBuilder<IEditableSoundSource, SystemView, s4sogll.LinearrayBlock>>().Build(view, new s4sogll.SourceBuilder().CreateLinearray(view.SystemData),
                (IMetrics)Setting("calcSettings"), (ProcessorArrays.SignalBuffer)Setting("soundSourceInput"), (ProcessorArrays.SignalBuffer)Setting("referenceInput"), (GlobalNetwork)Setting("globalNetwork"), (IValueHolder3)Setting("boxHighlighting"));
            history.WaitUntil(() =>
            {
                if (!sources.Contains(source, null))
                    return false;
                source.End.Z = MainForm.Settings2.SoundSourceDefaultHeight;
                source.OnProjectChanged(sender, Option.PositionChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
                scene.SetSelected(sender, source);
                return true;
            });
            return (LinearArray)source;
        }

        [Fact]
        public void PlacingAnArrayIsAnUndoStepAndASecondOneCanBePlaced()
        {
            using (var shell = new ShellTests.Shell())
            {
                shell.History.Start();
                Place(shell);
                Assert.True(shell.History.CanUndo);
                // Undoing goes back to the empty project (a state that holds the array would load it through its licence check again).
                shell.History.Undo();
                Assert.Empty(shell.Scene.SoundSourcesManager.Items);
                LinearArray first = Place(shell), second = Place(shell);
                Assert.Equal(new[] { first, second }, shell.Scene.SoundSourcesManager.Items);
                Assert.Same(second, shell.Scene.SelectedSoundSource);
            }
        }

        [Fact]
        public void DraggedArraysNamePlaceAndAimAreAnUndoStateThatReadsBack()
        {
            ProjectDocumentTests.OnStartedProgram(main =>
            {
                LinearArray array = Place(main);
                var history = (Persistence2.UndoHistory)typeof(MainForm).GetField("_dispatcher", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
                TELVETIX.SB.Base.CompressedBytes placed = history.Current;
                array.Label = "Left";
                array.Start.Horizontal.Degrees = 30;
                array.ApplyDrag(System.Drawing.PointF.Empty, new System.Drawing.PointF(20, 5), null, false);
                Assert.False(placed.ContentEquals(history.Current));
                var store = new Persistence2.PropertyStore();
                store.Decompress(history.Current);
                array.Label = "Right";
                array.Start.Horizontal.Degrees = 0;
                array.ApplyDrag(System.Drawing.PointF.Empty, new System.Drawing.PointF(0, 0), null, false);
                array.ReadState(store, "Project.SoundSourcesManager.SoundSource[0]");
                Assert.Equal("Left 20 5 30", string.Join(" ", array.Label, array.End.X, array.End.Y, array.Start.Horizontal.Degrees));
            });
        }

        [Fact]
        public void SelectedArrayShowsItsPositionInTheObjectProperties()
        {
            using (var shell = new ShellTests.Shell())
            using (var panel = new PositionOrientationPanel())
            {
                Place(shell);
                LinearArray second = Place(shell);
                second.End.Z = 7.5;
                // The Object properties panel shows the selected array; its tilt warning looks at the frame's pick points.
                panel.SetSoundSource((IEditableSoundSource)shell.Scene.SelectedSoundSource);
                Assert.Equal(Persistence2.Units.ToImperialLength(7.5), double.Parse(panel.Controls.Find("_textBoxPositionZ", true)[0].Text), 2);
            }
        }

        // Object properties of an array placed from the program's start, licensed behind the check, with four boxes of two
        // input configurations (the second through a -6 dB filter) and a fly bar that carries 160 kg, and two receivers in front of it.
        private static void OnArrayInObjectProperties(Action<MainForm, LinearArray, Control> steps)
        {
            ProjectDocumentTests.OnStartedProgram(main =>
            {
                LinearArray array = Place(main, Definition + "Connection=top;low;in:cut\nFilter=cut;Cut;cut:Cut:-6\nConnectorCondition=fly;MaxWeight;160\n");
                typeof(SystemItemBase).GetProperty("IsActive").SetValue(array.Owner, true);
                new LabelAdder(SoundScene.Current).AddShape(new S4.Core.Point3D(5, 1, 1.2), new S4.Core.Point2D(0, 0), null);
                new LabelAdder(SoundScene.Current).AddShape(new S4.Core.Point3D(8, -2, 1.2), new S4.Core.Point2D(0, 0), null);
                var panel = (ObjectPropertiesDock)typeof(MainForm).GetField("_objectProperties", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
                // Its tab in front, as the user clicks it.
                panel.Activate();
                // Four boxes of 50 kg on the fly bar, set as the rigging panel's box count sets them.
                array.Track.Index = 4;
                array.OnProjectChanged(main, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
                steps(main, array, panel.ControlSoundSource);
            });
        }

        private static int UndoSteps(MainForm main) => ((System.Collections.IList)typeof(Persistence2.UndoHistory).GetField("m_history", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(typeof(MainForm).GetField("_dispatcher", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main))).Count;

        [Fact]
        public void ObjectPropertiesListTheArraysFilterSetsWhoseModeIsOneUndoStep()
        {
            var shown = new System.Collections.Generic.List<object>();
            OnArrayInObjectProperties((main, array, panel) =>
            {
                // Ctrl+Shift+I: the new set is listed and active.
                ProjectDocumentTests.Call(main, "OnStartFilterOptimizerClicked", null, EventArgs.Empty);
                var sets = (ListBox)panel.Controls.Find("sets", true).Single();
                var mode = (ComboBox)panel.Controls.Find("mode", true).Single();
                shown.Add(string.Join(",", sets.Items.Cast<Tuple<ulong, string>>().Select(set => set.Item2)) + " " + ((Tuple<ulong, string>)sets.SelectedItem).Item2 + " " + mode.SelectedItem);
                int steps = UndoSteps(main);
                mode.SelectedItem = "Bypass";
                shown.Add(array.Session.Mode + " " + (UndoSteps(main) - steps));
                sets.SelectedIndex = 0;
                Descendants(panel).OfType<Button>().Single(button => button.Text == "Remove").PerformClick();
                shown.Add(sets.Items.Count + " " + array.Session.Names.Count());
            });
            Assert.Equal(new object[] { "Optimization1 Optimization1 Active filter set", "Bypass 1", "0 0" }, shown);
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control) => new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(Descendants));

        [Fact]
        public void ObjectPropertiesShowOneEntryABoxWhoseConfigurationIsOneUndoStepAndStartTheIirOptimization()
        {
            var shown = new System.Collections.Generic.List<object>();
            OnArrayInObjectProperties((main, array, panel) =>
            {
                var boxes = Descendants(panel).OfType<s4fgwi.ElementConfigView>().Select(box => Descendants(box).OfType<ComboBox>().Single()).ToList();
                shown.Add(string.Join(",", boxes.Select(box => box.SelectedItem)));
                int steps = UndoSteps(main);
                boxes[1].SelectedItem = "low";
                shown.Add(string.Join(",", array.Track.Style.States.Select(box => box.Clock.SelectedName)) + " " + (UndoSteps(main) - steps));
                // The IIR start runs the optimizer on the array as Ctrl+Shift+I does.
                Descendants(panel).OfType<Button>().Single(button => button.Text == "IIR optimization").PerformClick();
                shown.Add(string.Join(",", array.Session.Names.Select(set => set.Item2)) + " " + array.Session.Mode);
            });
            Assert.Equal(new object[] { "full,full,full,full", "full,low,full,full 1", "Optimization1 ActiveFilterSet" }, shown);
        }

        [Fact]
        public void BoxConfigurationChosenInTheObjectPropertiesFiltersTheBoxInTheCalculation()
        {
            var shown = new System.Collections.Generic.List<string>();
            OnArrayInObjectProperties((main, array, panel) =>
            {
                var tracker = ((AudioCoverage.WindsorAppContainer)typeof(MainForm).GetField("_container", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main)).GetContainer().Resolve<IPairTracker>();
                Func<string> levels = () => tracker.Pairs.Count() == 2 && tracker.Pairs.All(pair => pair.Item2.IsValid)
                    ? string.Join(" ", tracker.Pairs.Select(pair => pair.Item2).OrderBy(sample => sample.Position.X).Select(sample => sample.Coefficients[sample.Coefficients.Length / 2].ToString("F2"))) : null;
                // The receivers' levels once they differ from the last ones read (or after 5 s).
                Action next = () => { for (int i = 0; i < 100 && (levels() == null || levels() == shown.LastOrDefault()); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); } shown.Add(levels()); };
                ComboBox box = Descendants(panel).OfType<s4fgwi.ElementConfigView>().Select(view => Descendants(view).OfType<ComboBox>().Single()).ElementAt(1);
                next();
                box.SelectedItem = "low";
                next();
                box.SelectedItem = "full";
                next();
                // Box 2's gain 6 dB down in the rigging panel instead.
                ((LinearArrayModel)array.Track).Style.States.ElementAt(1).Position -= 6;
                next();
            });
            // "low" feeds box 2 through its -6 dB filter: as its gain 6 dB down does, and "full" brings the levels back.
            Assert.NotEqual(shown[0], shown[1]);
            Assert.Equal(new[] { shown[0], shown[1] }, new[] { shown[2], shown[3] });
        }

        [Fact]
        public void ObjectPropertiesShowTheWarningOfAnArrayOverItsWeightLimit()
        {
            var shown = new System.Collections.Generic.List<string>();
            OnArrayInObjectProperties((main, array, panel) =>
            {
                shown.AddRange(Descendants(panel).OfType<ListView>().SelectMany(list => list.Items.Cast<ListViewItem>()).Select(item => item.SubItems[1].Text));
            });
            Assert.Equal(new[] { "The weight exceeds the maximum of 160 kg." }, shown);
        }

        [Fact]
        public void SnappingPutsTheSelectedArrayAtTheHeightLimits()
        {
            using (var shell = new ShellTests.Shell())
            {
                Place(shell);
                LinearArray array = Place(shell);
                ScaleLimits limits = shell.Scene.SoundSourcesManager.Mode;
                limits.UpperLimitEnabled = limits.LowerLimitEnabled = true;
                limits.UpperLimit = 12;
                limits.LowerLimit = 3;
                var snap = shell.Container.GetContainer().Resolve<IPlaybackControl2>();
                var box = shell.Container.GetContainer().Resolve<IDisplayInfoFactory>();
                IPanelModel panel = shell.Container.GetContainer().Resolve<IObservableSeries<IPanelModel>>().Items.Single(item => item.Tag == array);
                // Edit > Snap sound source to upper height limit, then to the lower one.
                snap.Play();
                Assert.Equal(12, box.CreateDisplayInfo(panel).Info.MaxZ, 3);
                snap.Stop();
                Assert.Equal(3, box.CreateDisplayInfo(panel).Info.MinZ, 3);
                Assert.Equal(array.End.Z, panel.Layout.Position.Tolerance, 9);
                // The top view's hit test runs over the array's outlines, frame included; a point far off misses them.
                Assert.False(array.HitTest(new System.Drawing.PointF(1000, 1000)));
            }
        }

        [Fact]
        public void SwitchingGainGroupingOnInTheSettingsGroupsTheBoxesBySize()
        {
            bool enabled = MainForm.Settings2.GroupCabinetGainsEnabled;
            int size = MainForm.Settings2.GroupCabinetGainsGroupSize;
            using (var shell = new ShellTests.Shell())
            {
                try
                {
                    MainForm.Settings2.GroupCabinetGainsEnabled = false;
                    LinearArray array = Place(shell);
                    // Options: "Group cabinet gains" on, in groups of two.
                    MainForm.Settings2.GroupCabinetGainsGroupSize = 2;
                    MainForm.Settings2.GroupCabinetGainsEnabled = true;
                    Assert.True(array.Track.IsLocked);
                    Assert.Equal(2, array.Track.Count);
                }
                finally
                {
                    MainForm.Settings2.GroupCabinetGainsEnabled = enabled;
                    MainForm.Settings2.GroupCabinetGainsGroupSize = size;
                }
            }
        }

        [Fact]
        public void LevelsAtTheReceiversFallWithDistanceAndFollowTheArraysPositionAndGain()
        {
            using (var shell = new ShellTests.Shell())
            {
                LinearArray array = Place(shell, OneSource);
                var container = shell.Container.GetContainer();
                // The 1 kHz level at receivers 40.2 m and 69.8 m down the x axis, as the calculation engine gives it.
                Func<double[]> levels = () =>
                {
                    IItemGroup results = container.Resolve<IItemGroupProvider>().Create();
                    var done = new System.Threading.ManualResetEventSlim();
                    results.Changed += () => { if (results.Items.Count == 2) done.Set(); };
                    var receivers = new MappingPoints { Lines = new[] { new Sample(new Geometry.Point3D(40.2, 0, 1.2), ViewFlags2.OptionA), new Sample(new Geometry.Point3D(69.8, 0, 1.2), ViewFlags2.OptionA) } };
                    receivers.CanStart();
                    receivers.Pause();
                    IJobRunner job = container.Resolve<IJobRunnerFactory>().Create(receivers, new AlwaysEnabledSimulationSettings(), results, new ProgressReporter2(), container.Resolve<ISolverFactory>().Create(), true, System.Threading.ThreadPriority.Normal);
                    job.Run(new AcousticSourceDataObject(array), container.Resolve<IItemLocator>().Create(array));
                    for (int i = 0; i < 200 && !done.IsSet; i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                    job.Stop();
                    int band = shell.Scene.SceneHost.Config.MinimumPoint.Count / 2;
                    return results.Items.OrderBy(point => point.Position.X).Select(point => point.Coefficients[band]).ToArray();
                };
                double[] atStart = levels();
                Assert.True(atStart[0] > -150 && atStart[0] - atStart[1] > 3, string.Join(" ", atStart));
                array.End.X = 55;
                array.OnProjectChanged(shell, Option.PositionChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
                double[] moved = levels();
                // Halfway between them, the array is as loud at both, and louder than it was at the nearer one.
                Assert.Equal(moved[0], moved[1], 1);
                Assert.True(moved[0] > atStart[0]);
                // Each box 10 dB down in the rigging panel's gain column: 10 dB less at both.
                foreach (IPlaybackState box in ((LinearArrayModel)array.Track).Style.States)
                    box.Position -= 10;
                double[] quieter = levels();
                Assert.Equal(moved[0] - 10, quieter[0], 1);
                Assert.Equal(moved[1] - 10, quieter[1], 1);
            }
        }

        [Fact]
        public void AddingALineArrayStopsAtTheLicenceCheckOfItsSystem()
        {
            // "Add line array" builds the system's view from the file through this check, which refuses the file.
            Assert.Null(SystemDefinitionService.GetOrParseDefinition(GllDataTests.ReadDefinition(Definition).Data));
        }

        [Fact]
        public void FlownArrayHangsEachBoxFromTheOneAboveAtItsSplayAngle()
        {
            var array = new Array(View(Definition));
            var model = (LinearArrayModel)array.Track;
            Assert.True(array.IsReadOnly);
            model.Index = 4;
            double[] splay = { 0, 0.05, 0.1, 0.05 };
            for (int i = 0; i < 4; i++)
                model.Segments[i].Shift(splay[i]);
            model.Clear();

            double tilt = 0;
            for (int i = 0; i < 4; i++)
            {
                tilt -= splay[i];
                Assert.Equal(Math.Sin(tilt), model.Items[i].Start.Vertical.Sine, 9);
                Assert.Equal((i == 0 ? model.Current.End : model.Items[i - 1].End).Z, model.Items[i].Pivot.Z, 9);
            }
            Assert.Equal(model.Current.Length + model.Items.Sum(box => box.Output.Duration), model.Duration, 9);
            Assert.Equal(new[] { "0", "0.05", "0.1" }, model.GetPoints(1).Select(angle => angle.Label));
            // The fly bar carries two to six boxes.
            model.Index = 10;
            Assert.Equal(6, model.Items.Count);
            model.Index = 1;
            Assert.Equal(2, model.Items.Count);
        }

        [Fact]
        public void GroundStackBuildsUpwardAndHasNoPinPoints()
        {
            SystemView view = View(Definition);
            var array = new Array(view);
            var model = (LinearArrayModel)array.Track;
            model.Current = view.Inputs["stack"];
            model.Index = 3;
            model.Clear();
            Assert.False(array.IsReadOnly);
            Assert.Equal(Direction.None, model.Direction);
            for (int i = 0; i < 3; i++)
                Assert.Equal(model.Current.End.Z - (i + 1) * model.Items[i].Output.End.Z, model.Items[i].Pivot.Z, 9);
        }

        [Fact]
        public void ArrayReportsTheLimitsOfItsSystemThatItBreaks()
        {
            var array = new Array(View(Definition + "ConnectorCondition=fly;MaxWeight;160\nConnectorCondition=;AboveUpperLimit;5\nElementCondition=fly;MaxBoxCountByType;3;top\n"));
            Assert.Empty(array.Segments);
            array.Track.Index = 4;
            array.End.Z = 6;
            Assert.Equal(string.Join(" ", Slot.MaxBoxCountByType, Slot.MaxWeight, Slot.AboveUpperLimit), string.Join(" ", array.Segments.Select(limit => limit.Criterium)));
        }

        [Fact]
        public void PinPointsFollowTheModeAndAimTheArray()
        {
            SystemView view = View(Definition);
            var array = new Array(view);
            var model = (LinearArrayModel)array.Track;
            var suspension = new LineArraySuspensionFactory();
            Assert.Equal(new[] { "1" }, suspension.CreateSuspension(array).SelectedPinpoints.Select(point => point.Label));
            model.Direction = Direction.Dual;
            model.Level = 1;
            Assert.Equal(new[] { 0, 1 }, suspension.CreateSuspension(array).SelectedPinpoints.Select(point => point.Id));
            Assert.Equal(BRASATRA.SoundSources.DllInterfaceTypes.PinPointMode.UseTwoPinpoints, PinPointModeMapper.ToPinPointMode(model.Direction));

            // The rear pick point aims the array down from the front one; Nearest shows how far the tilt is off the chosen one.
            Assert.Equal(1, model.GetIndex(new Geometry.Angle2 { Radians = model.GetStart(1) }));
            model.Direction = Direction.Nearest;
            array.Start.Vertical.Radians = model.GetStart(0) + 0.02;
            Assert.Equal(0.02, array.Length.Radians, 9);

            // A frame without pick points drops both.
            model.Current = view.Inputs["stack"];
            Assert.Equal(new[] { -1, -1 }, new[] { model.Channel, model.Level });
            Assert.Empty(suspension.CreateSuspension(array).SelectedPinpoints);
        }

        [Fact]
        public void RiggingSavedWithTheProjectLoadsBack()
        {
            SystemView view = View(Definition);
            var model = (LinearArrayModel)new Array(view).Track;
            model.Index = 5;
            model.Segments[3].Shift(0.1);
            model.Direction = Direction.Dual;
            model.Level = 1;
            foreach (SpeakerElement box in model.Items)
                box.Name = "full";
            var store = new Persistence2.PropertyStore();
            model.Save(store, "A");

            var loaded = (LinearArrayModel)new Array(view).Track;
            loaded.Load(store, "A");
            Assert.Equal(new[] { 5, 1 }, new[] { loaded.Index, loaded.Level });
            Assert.Equal(Direction.Dual, loaded.Direction);
            Assert.Equal(model.Segments.Select(connector => connector.Position.Value), loaded.Segments.Select(connector => connector.Position.Value));
            Assert.Equal(model.Items.Select(box => box.Id + box.Name), loaded.Items.Select(box => box.Id + box.Name));
        }

        private class Messages : FileDialogs.MessageBoxFactoryBase, FileDialogs.MessageBoxDialogBase
        {
            public int Shown;
            public FileDialogs.MessageBoxDialogBase CreateMessageBox() => this;
            public FileDialogs.MessageButtonsKind Buttons { get; set; }
            public FileDialogs.MessageIconKind Icon { get; set; }
            public string Caption { get; set; }
            public string Text { get; set; }
            public FileDialogs.MessageResult Show() { Shown++; return default(FileDialogs.MessageResult); }
        }

        [Fact]
        public void SplayAngleOutsideTheBoxRangeIsRefused()
        {
            var array = new Array(View(Definition));
            var messages = new Messages();
            IMechanicsModel mechanics = new LineArrayFilterFactory(new LineArrayInputFactory(), messages).CreateFilter(new ViewFactory4().Create(array), array.Track.Style);
            BRASATRA.Plugin.LineArrayMechanics.IElement box = mechanics.Elements.ElementAt(1);
            Assert.Equal(new[] { 0, 0.05, 0.1 }, mechanics.GetAnglesFor(box).Select(angle => angle.Value));
            mechanics.UpdateAngleIndex(box, new BRASATRA.Plugin.LineArrayMechanics.Angle("0.2", 0.2));
            Assert.Equal(1, messages.Shown);
            // An allowed one afterwards splays the box.
            mechanics.UpdateAngleIndex(box, new BRASATRA.Plugin.LineArrayMechanics.Angle("0.1", 0.1));
            Assert.Equal(1, messages.Shown);
            Assert.Equal(0.1, array.Track.Segments[1].Position.Value);
            Assert.Equal(0.1, box.AngleToNextElement.Value);
        }

        // One box type splayed at 0 to 10 degrees from the one above, 2 to 12 boxes.
        internal static readonly string Splayed = Definition.Replace("Splay=fly;top;top;0,0.05,0.1", "Splay=fly;top;top;"
            + string.Join(",", new[] { 0, 1, 2, 4, 6, 8, 10 }.Select(degrees => (degrees * Math.PI / 180).ToString("R") + ":" + degrees))).Replace("MaxBoxes;6", "MaxBoxes;12");

        // The array with its boxes as the program's source list holds it (the panel its resolver makes), and
        // a splay job on it as the menus run one: over the NodeCollection FindSystemSource builds on the panel.
        private static string Splay(int boxes, Action<NodeCollection> job)
        {
            var array = new Array(View(Splayed));
            IPanelModel panel = new EstimatorFactory(null).Resolve(array);
            array.Track.Index = boxes;
            array.OnProjectChanged(array, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            array.End.Z = 10;
            job(new NodeCollection(panel));
            return string.Join(" ", array.Track.Segments.Select(connector => connector.Position.Label));
        }

        [Fact]
        public void ArrayPresetsSplayTheBoxesAtTheirAllowedAngles()
        {
            // Curved takes the angle nearest half the range (6 for 5), J array only in the lower half; the top box hangs straight.
            Assert.Equal("0 6 6 6 6 6 6 6", Splay(8, ChainIndexAssigner.AssignNearestAll));
            Assert.Equal("0 0 0 0 6 6 6 6", Splay(8, ChainIndexAssigner.AssignHalfAll));
            Assert.Equal("0 0 0 0 0", Splay(5, source => { ChainIndexAssigner.AssignNearestAll(source); ChainIndexAssigner.ResetAll(source); }));
        }

        [Fact]
        public void AutoSplayAimsTheBoxesAtTheAudience()
        {
            // An audience area from 10 to 40 m in front of the array, at ear height.
            Action<NodeCollection> autoSplay = source => new s4soas.PathResampler(new s4soas.ResampleOptions(source,
                Enumerable.Range(10, 31).Select(x => new Geometry.Vector3(x, 0, 1.2)), 0, source.Candidates.Sum(CountBoxes) - 1, s4soas.SolverKind.Tertiary, false, 3)).Resample();
            string four = Splay(4, autoSplay), eight = Splay(8, autoSplay);
            Assert.NotEqual(four, string.Join(" ", eight.Split(' ').Take(4)));
            Assert.Contains(four.Split(' '), angle => angle != "0");
        }

        [Fact]
        public void SplayedBoxesAimDownAboutTheirSideAxis()
        {
            // Curved: each box 6 degrees down from the one above; the frames that the calculation and the side view draw turn so.
            var array = new Array(View(Splayed + "Mesh=top;0 0 0,0.5 0 0,0.5 0 -0.4;1 2,2 3,3 1\n"));
            IPanelModel panel = new EstimatorFactory(null).Resolve(array);
            array.Track.Index = 3;
            array.OnProjectChanged(array, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            ChainIndexAssigner.AssignNearestAll(new NodeCollection(panel));
            array.OnProjectChanged(array, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            var axes = panel.Frames.OfType<SourceItem>().Select(box => box.Body.Inverse(new S4.Core.Point3D(1, 0, 0)) - box.Body.Inverse(new S4.Core.Point3D(0, 0, 0))).ToList();
            for (int i = 0; i < 3; i++)
                Assert.Equal(new[] { Math.Cos(-i * 6 * Math.PI / 180), 0, Math.Sin(-i * 6 * Math.PI / 180) }.Select(v => Math.Round(v, 9)).ToArray(), new[] { axes[i].X, axes[i].Y, axes[i].Z }.Select(v => Math.Round(v, 9)).ToArray());
            // Each box hangs below the one above and, below a tilted one, turned back: its step along the aim (+X; the box's
            // end point lies 0.1 forward) shrinks, not grows.
            var places = panel.Frames.OfType<SourceItem>().Select(box => box.Body.Inverse(new S4.Core.Point3D(0, 0, 0))).ToList();
            Assert.Equal(new[] { -1, -1, -1 }, new[] { places[2].X - 2 * places[1].X + places[0].X, places[1].Z - places[0].Z, places[2].Z - places[1].Z }.Select(step => Math.Sign(Math.Round(step, 9))));
        }

        [Fact]
        public void SplayedArraysElementsHangWhereTheRiggingHangsItsBoxes()
        {
            // Curved, 6 boxes: the calculation's elements stand at the rigging model's box places (its X forward, the
            // definition's -Y) at its tilts, the first at the frame's end.
            var array = new Array(View(Splayed));
            array.Track.Index = 6;
            array.OnProjectChanged(array, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            ChainIndexAssigner.AssignNearestAll(new NodeCollection(new EstimatorFactory(null).Resolve(array)));
            ((LinearArrayModel)array.Track).Clear();
            array.OnProjectChanged(array, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            Assert.Equal(array.Track.Items.Select(box => string.Join(" ", new[] { box.Pivot.Y, -box.Pivot.X, box.Pivot.Z, box.Start.Vertical.Radians }.Select(v => v.ToString("0.000000")))),
                ((s4sogll.LinearraySource)array.Project).Definition.Elements.Select(element => string.Join(" ", new[] { element.Position[0], element.Position[1], element.Position[2], element.Orientation[1] }.Select(v => v.ToString("0.000000")))));
        }

        [Fact]
        public void TiltedTurnedGroundStackRadiatesFromTheBoxesAsTheRiggingBuildsThem()
        {
            // A 3-box ground stack, chosen as the Setup combo chooses it, Curved, tilted -18 and turned 30 degrees: each element radiates
            // from where the rigging model builds its box (upward from the frame), turned and moved as the array's layout is.
            using (var shell = new ShellTests.Shell())
            {
                LinearArray array = Place(shell, Splayed);
                var model = (LinearArrayModel)array.Track;
                model.Current = array.Kind.OrderedItems.Single(frame => frame.Name == "stack");
                model.Index = 3;
                array.OnProjectChanged(model, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
                IPanelModel panel = shell.Container.GetContainer().Resolve<IObservableSeries<IPanelModel>>().Items.Single(item => item.Tag == array);
                ChainIndexAssigner.AssignNearestAll(new NodeCollection(panel));
                array.Start.Vertical.Degrees = -18;
                array.Start.Horizontal.Degrees = 30;
                array.OnProjectChanged(shell, Option.PositionChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
                var scale = new s3.SampledScale(1000, 1, 1);
                var air = new s3.AirMedium(new s3.AtmosphereState(), scale);
                var distances = model.Items.Select((box, i) =>
                {
                    Geometry.Vector3 place = panel.Layout.Inverse(new Geometry.Vector3(box.Pivot.X, box.Pivot.Y, box.Pivot.Z));
                    array.Project.Radiate(i, 0, new s3.Point3D(place.Y, -place.X, place.Z), air, false, scale, out _, out double delay);
                    return Math.Round(delay * air.SoundSpeed, 6);
                });
                // Each element is no farther from its box than the engine's nearest distance, 0.01 m.
                Assert.Equal(new[] { 0.01, 0.01, 0.01 }, distances);
            }
        }

        private static int CountBoxes(s4soas.ICandidate box) => box == null ? 0 : 1 + CountBoxes(box.Parent);

        [Fact]
        public void RiggingLoadsComeFromTheStaticsPluginOverTheArraysMechanics()
        {
            var array = new Array(View(Definition.Replace("top", "HDL50-A").Replace("Top", "HDL50-A")));
            IPanelModel panel = new ViewFactory4().Create(array);
            IMechanicsModel model = new LineArrayFilterFactory(new LineArrayInputFactory(), new Messages()).CreateFilter(panel, array.Track.Style);
            BRASATRA.Plugin.LineArrayMechanics.ILineArrayMechanics mechanics = new LineArrayMechanicsFactory().CreateMechanics(model);
            var plugin = new IXVALIN.Statics.StaticCalculationPluginComposer();
            var selector = new UnitSystemSelector(new Measurement.UnitManager());
            new ElementProcessingModule(selector, new ProcessingModuleFactory()).ApplyConfiguration(new PluginRegistration("", plugin, new string[0], true), (IEditableDocument)null);
            plugin.InjectModel<BRASATRA.Plugin.PositionOrientation.IPositionOrientation>(new PositionOrientationAdapter(panel));
            plugin.InjectModel(mechanics);
            var ui = new StaticsPluginTests.QueuedContext();
            System.Threading.SynchronizationContext.SetSynchronizationContext(ui);
            plugin.InjectModel(new LineArraySuspensionFactory().CreateSuspension(array));
            var notifications = plugin.GetModel<BRASATRA.Plugin.Notifications.INotifications>();
            Assert.True(ui.Posted.TryTake(out Action showResult, 10000));
            showResult();
            Assert.Equal(IXVALIN.Statics.Properties.Resources.Disclaimer, notifications.Items.Last().Message);

            Assert.True(mechanics.IsFlown);
            // The frame and each box but the last have an angle to the next one: one a box.
            var angles = mechanics.Elements.Take(mechanics.Elements.Count() - 1).ToList();
            var expected = Geometry.SplayCalculator.Calculate(mechanics.Elements.Where(box => box.HasAcousticSource).Select(box => box.TypeId), angles.Select(box => box.AngleToNextElement.Value * 180 / Math.PI).ToList(),
                Geometry.InterpolationMode.Default, 0, Geometry.ResolutionLevel.Low, Geometry.SmoothingMode.None);
            // One pick point: the safety factor of the array's boxes and splays, then the disclaimer.
            Assert.Contains(expected.X.ToString("0.00"), notifications.Items.First().Message);
            // The selector listens to the shared settings: unhook it, or a later test's unit switch recalculates here
            // and waits for a result that only this test's queue would run.
            MainForm.Settings2.PropertyChanged -= (System.ComponentModel.PropertyChangedEventHandler)typeof(UnitSystemSelector)
                .GetMethod("HandleUnitsChanged", BindingFlags.NonPublic | BindingFlags.Instance).CreateDelegate(typeof(System.ComponentModel.PropertyChangedEventHandler), selector);
        }

        [Fact]
        public void RiggingViewRedrawsWhenTheSelectedArraysBoxesChange()
        {
            ProjectDocumentTests.OnStartedProgram(main =>
            {
                LinearArray array = Place(main, Splayed);
                var view = (RiggingViewDock)typeof(MainForm).GetField("_riggingView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
                int redraws = 0;
                view.Invalidated += (sender, e) => redraws++;
                // 8 boxes in the rigging panel, then Edit > Array presets > Curved.
                array.Track.Index = 8;
                array.OnProjectChanged(main, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
                Assert.Equal(1, redraws);
                ProjectDocumentTests.Call(main, "OnArrayPresetClicked", typeof(MainForm).GetField("curvedToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main), EventArgs.Empty);
                Assert.True(redraws > 1);
            });
        }
    }
}
