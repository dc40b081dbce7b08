using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using AreaSettingsUi;
using S4.GUI.WinForms.ExtendedControls;
using S4.SignalNetwork.Objects.Interfaces;
using Signals;
using Xunit;

namespace Tests
{
    public class AreaSettingsUiTests
    {
        // Plays the UI thread's message loop on the test thread: what UiDispatcher queues runs on Pump.
        internal class QueueContext : SynchronizationContext
        {
            private readonly Queue<Action> queue = new Queue<Action>();
            public override void Post(SendOrPostCallback callback, object state) { lock (queue) queue.Enqueue(() => callback(state)); }
            public void Pump() { while (true) { Action work; lock (queue) { if (queue.Count == 0) return; work = queue.Dequeue(); } work(); } }
        }

        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true)[0];

        [Fact]
        public void EditorsShowTheSettingsAndWriteUserChangesBack()
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            var ui = new QueueContext();
            SynchronizationContext.SetSynchronizationContext(ui);
            try
            {
                UiDispatcher.CaptureUiContext();
                var factory = new GuiFactory();
                var layout = (ISettingsLayout)factory.CreateGui(typeof(ISettingsLayout));
                var areas = (IAreaSettingsView)factory.CreateGui(typeof(IAreaSettingsView));
                var global = (IGlobalSettings)factory.CreateGui(typeof(IGlobalSettings));
                layout.SetAreaControl(areas);
                layout.SetGlobalControl(global);

                var stalls = (IAreaSetting)factory.CreateGui(typeof(IAreaSetting));
                var stage = (IAreaSetting)factory.CreateGui(typeof(IAreaSetting));
                areas.AddArea(stalls);
                areas.AddArea(stage);
                var changes = new List<string>();
                stalls.SettingChanged += (s, e) => changes.Add(e.PropertyName);

                // Settings made in the model show in the editor.
                stalls.SetAreaName("Stalls");
                stalls.RelativeLevel = new DecibelLevel(-6);
                stalls.AreaType = AreaKind.NonAudience;
                ui.Pump();
                var editor = (Control)stalls;
                Assert.Equal("Stalls", Find<Label>(editor, "_labelArea").Text);
                Assert.Equal(-6m, Find<NumericUpDown>(editor, "_spinnerRelativeLevel").Value);
                Assert.Equal("Silent", Find<ComboBox>(editor, "_comboBoxAreaType").SelectedItem);
                Assert.Equal(new[] { "RelativeLevel", "AreaType" }, changes);

                // What the user changes reaches the model once.
                Find<NumericUpDown>(editor, "_spinnerSplDecay").Value = 3;
                Find<ComboBox>(editor, "_comboBoxAreaType").SelectedItem = "Don't Care";
                Assert.Equal(3, stalls.SplDecay.Level);
                Assert.Equal(AreaKind.Excluded, stalls.AreaType);
                Assert.Equal(new[] { "RelativeLevel", "AreaType", "SplDecay", "AreaType" }, changes);

                // The area list grows with its rows and the layout with it; a rebuild empties it.
                var list = (Control)areas;
                int twoRows = list.Height;
                Assert.Equal(2, list.Controls.Find("_panelAreas", false)[0].Controls.Count);
                Assert.True(((Control)layout).Height >= twoRows + ((Control)global).Height);
                areas.RebuildAreas();
                Assert.Empty(list.Controls.Find("_panelAreas", false)[0].Controls);
                Assert.True(list.Height < twoRows);

                var globalChanges = new List<string>();
                global.SettingChanged += (s, e) => globalChanges.Add(e.PropertyName);
                global.OptimizationAccuracy = 0.5;
                global.OptimizationAccuracy = 0.5;
                global.ImplicitDontCare = true;
                ui.Pump();
                Assert.Equal(new[] { "OptimizationAccuracy", "ImplicitDontCare" }, globalChanges);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        [Fact]
        public void FactoryAndPanelsRefuseWhatTheyCannotShow()
        {
            var factory = new GuiFactory();
            Assert.Throws<Exception>(() => factory.CreateGui(typeof(string)));
            Assert.Throws<Exception>(() => factory.CreateGui(null));
            Assert.Throws<InvalidCastException>(() => ((IAreaSettingsView)factory.CreateGui(typeof(IAreaSettingsView))).AddArea("stalls"));
            Assert.Throws<InvalidCastException>(() => ((ISettingsLayout)factory.CreateGui(typeof(ISettingsLayout))).SetGlobalControl(1.0));
        }
    }
}
