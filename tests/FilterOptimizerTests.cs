using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Licensing;
using Xunit;

namespace Tests
{
    /// <summary>The linear array filter optimizer that Ctrl+Shift+I starts (MainForm.OnStartFilterOptimizerClicked).</summary>
    public class FilterOptimizerTests
    {
        [Fact]
        public void OptimizerRunsForTheSelectedSourceImportsItsFiltersAndClosesItsWindow()
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            // The menu's handler runs on the window's thread, whose context takes the run's end back to it.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // A run that does not end leaves its window open: it is closed after a while so that the test fails instead of waiting.
            int shown = 0;
            var guard = new System.Windows.Forms.Timer { Interval = 20000 };
            guard.Tick += (sender, e) => { foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList()) { shown++; form.Close(); } };
            try
            {
                using (var shell = new ShellTests.Shell())
                {
                    IFinisherFactory optimizer = shell.Container.GetContainer().Resolve<IFinisherFactory>();
                    IEditableSoundSource source = DspNetworkTests.LineArray(shell, LineArrayTests.Definition);

                    // With nothing selected the shortcut does nothing.
                    optimizer.CreatePresenter().Finish();
                    Assert.Empty(source.Session.Names);

                    shell.Scene.SetSelected(null, (ICanvasItem)source);
                    shell.Scene.ReceiverManager.Add(new NumberedPoint(5, 1, 1.2) { Number = 1 });
                    shell.Scene.ReceiverManager.Add(new NumberedPoint(8, -2, 1.2) { Number = 2 });
                    guard.Start();
                    optimizer.CreatePresenter().Finish();

                    Assert.Equal(0, shown);
                    Assert.Equal("Optimization1", source.Session.Names.Single().Item2);
                    Assert.Equal(SoundSourceNetwork.FilterMode.ActiveFilterSet, source.Session.Mode);
                }
            }
            finally
            {
                guard.Dispose();
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>One run on the selected array, placed as the program places it, with two receivers: the receivers' 1 kHz
        /// levels move by the imported set's filter there within the recalculation time.</summary>
        [Fact]
        public void ReceiversLevelsShowTheImportedSetAfterOneRun()
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                using (var shell = new ShellTests.Shell())
                {
                    LinearArray array = LineArrayTests.Place(shell);
                    // Behind the check, a licensed system is active (as SystemView's constructor sets it after the check).
                    typeof(SystemItemBase).GetProperty("IsActive").SetValue(array.Owner, true);
                    int band = shell.Scene.ContextB.IndexOfFrequency(1000);
                    double before = ResultsTests.ReceiverSpectra(shell, array)[0].Coefficients[band];
                    shell.Container.GetContainer().Resolve<IFinisherFactory>().CreatePresenter().Finish();
                    Assert.Equal(SoundSourceNetwork.FilterMode.ActiveFilterSet, array.Session.Mode);
                    Signals.TransferFunction filter = array.Session.Items[0];
                    double gain = 20 * Math.Log10(filter[Enumerable.Range(0, filter.Context.Count).First(i => filter.Context[i] >= 1000)].Magnitude);
                    Assert.True(Math.Abs(gain) > 0.5, gain.ToString());
                    Assert.Equal(before + gain, ResultsTests.ReceiverLevel(shell, band, before + gain), 1);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>A run that ends before its window's binder listens (the run starts as it is made) still tells it.</summary>
        [Fact]
        public void RunThatEndsBeforeItsListenerComesStillTellsIt()
        {
            var results = new Filters();
            var run = new s4sisigui.FilterOptimization(new NoReceivers(), new NoChannels(), null, null, results);
            Assert.True(SpinWait.SpinUntil(() => results.Results != null, 5000));
            Thread.Sleep(100);
            bool told = false;
            run.Finished += () => told = true;
            Assert.True(SpinWait.SpinUntil(() => told, 5000));
        }

        private sealed class NoReceivers : S4.SignalNetwork.Objects.Interfaces.IReceiverSelector
        {
            public event Action<IList<S4.SignalNetwork.Objects.Interfaces.ISelectableReceiver>> ReceiversAdded { add { } remove { } }
            public event Action Changed { add { } remove { } }
            public event Action<IList<S4.SignalNetwork.Objects.Interfaces.ISelectableReceiver>> ReceiversRemoved { add { } remove { } }
            public event Action SelectionChanged { add { } remove { } }
            public IList<S4.SignalNetwork.Objects.Interfaces.ISelectableReceiver> Receivers { get; } = new List<S4.SignalNetwork.Objects.Interfaces.ISelectableReceiver>();
            public int SelectedIndex { get; set; }
        }

        private sealed class NoChannels : S4.SignalNetwork.Objects.Interfaces.ILevelMeasure
        {
            public IList<S4.SignalNetwork.Objects.Interfaces.SourceChannel> Channels { get; } = new List<S4.SignalNetwork.Objects.Interfaces.SourceChannel>();
        }

        private sealed class Filters : S4.SignalNetwork.Objects.Interfaces.IOptimizationResults
        {
            public S4.Core.ObjectId SourceId { get; } = new S4.Core.ObjectId();
            public Dictionary<S4.Core.ObjectId, S4.SignalNetwork.Objects.Interfaces.IOptimizedFilter> Results { get; set; }
        }
    }
}
