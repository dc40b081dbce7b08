using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Measurement;
using S4.GUI.WinForms.ExtendedControls;
using Xunit;

namespace Tests
{
    public class ControlsTests
    {
        private class TypedNumberBox : NumericTextBox
        {
            public void Type(string text) { base.Text = text; OnKeyDown(new KeyEventArgs(Keys.Enter)); }
            public void TabThrough() => OnLeave(EventArgs.Empty);
        }

        private class PaintingParent : Control
        {
            public void PaintChild(Control child, PaintEventArgs e) => InvokePaint(child, e);
        }

        private class TypedUnitBox : UnitTextBox
        {
            public void Type(string text) { Text = text; OnKeyDown(new KeyEventArgs(Keys.Enter)); }
        }

        // A UI thread's message loop. Under Mono a WindowsFormsSynchronizationContext posts to the
        // thread that first used WinForms, so the thread that plays the UI thread runs this instead.
        private class LoopContext : SynchronizationContext
        {
            private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
            public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));
            public void Run() { foreach (var work in queue.GetConsumingEnumerable()) work(); }
            public void Stop() => queue.CompleteAdding();
        }

        private static string Shown(double value, string symbol) => value.ToString("N2", CultureInfo.InvariantCulture) + " " + symbol;

        [Fact]
        public void NumericTextBoxFormatsParsesClampsAndRevertsBadInput()
        {
            var box = new TypedNumberBox { Precision = 3, Value = Math.PI };
            int commits = 0;
            box.ValueCommitted += (s, e) => commits++;
            Assert.Equal(Math.PI.ToString("F3"), box.Text);

            box.Type(2.5.ToString());
            Assert.Equal(2.5, box.Value);
            box.IsLimitValue = true;
            box.UpperLimit = 2;
            box.Type(7.25.ToString());
            Assert.Equal(2, box.Value);
            Assert.Equal(2, commits);

            box.Type("two");
            Assert.Equal(2.0.ToString("F3"), box.Text);
            Assert.Equal(2, commits);
        }

        [Fact]
        public void NumericTextBoxKeepsACodeSetValueWhenTabbedThrough()
        {
            var box = new TypedNumberBox { Precision = 2, Value = Math.PI };
            int commits = 0;
            box.ValueCommitted += (s, e) => commits++;

            box.TabThrough();
            Assert.Equal(Math.PI, box.Value);
            Assert.Equal(0, commits);
        }

        [Fact]
        public void UnitTextBoxShowsMetricAndImperialAndParsesInTheShownUnit()
        {
            var factory = new UnitSystemFactory();
            var units = new UnitManager();
            units.SetUnitSystem(factory.CreateEurope());
            var box = new TypedUnitBox { UnitSystem = units, UnitSymbol = UnitSystemFactory.LengthMeasure, Value = 2.5 };
            int changes = 0;
            box.UserChanged += () => changes++;
            Assert.Equal(Shown(2.5, "m"), box.Text);

            units.SetUnitSystem(factory.CreateUs());
            Assert.Equal(Shown(2.5 / 0.3048, "ft"), box.Text);
            box.Type("10");
            Assert.Equal(10 * 0.3048, box.Value, 12);
            Assert.Equal(Shown(10, "ft"), box.Text);

            box.Type("ten");
            Assert.Equal(Shown(10, "ft"), box.Text);
            Assert.Equal(1, changes);

            // The spin box steps by one unit of the shown system.
            var spin = new UnitUpDown { UnitSystem = units, UnitSymbol = UnitSystemFactory.LengthMeasure };
            spin.UpButton();
            Assert.Equal(0.3048, spin.Value, 12);
        }

        [Fact]
        public void UiDispatcherRunsWorkOnTheUiThread()
        {
            Exception noContext = null;
            var plain = new Thread(() => { try { UiDispatcher.CaptureUiContext(); } catch (Exception e) { noContext = e; } }) { IsBackground = true };
            plain.Start();
            Assert.True(plain.Join(10000));
            Assert.NotNull(noContext);

            var loop = new LoopContext();
            int uiThreadId = 0;
            var captured = new ManualResetEvent(false);
            var ui = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(loop);
                UiDispatcher.CaptureUiContext();
                uiThreadId = Thread.CurrentThread.ManagedThreadId;
                captured.Set();
                loop.Run();
            }) { IsBackground = true };
            ui.Start();
            Assert.True(captured.WaitOne(10000));

            int ranOn = 0;
            var ran = new ManualResetEvent(false);
            UiDispatcher.RunOnUi(() => { ranOn = Thread.CurrentThread.ManagedThreadId; ran.Set(); });
            Assert.True(ran.WaitOne(10000));
            Assert.Equal(uiThreadId, ranOn);
            var release = new ManualResetEvent(false);
            Assert.Throws<TimeoutException>(() => UiDispatcher.RunOnUiForResultWaitTimed(() => release.WaitOne(5000), 50));
            release.Set();
            UiDispatcher.RunOnUi(loop.Stop);
            Assert.True(ui.Join(10000));
        }

        [Fact]
        public void EllipseIndicatorLeavesTheParentsGraphicsUsableAfterPainting()
        {
            using (var bitmap = new Bitmap(62, 17))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                new PaintingParent().PaintChild(new EllipseIndicator { HexRadius = 5 }, new PaintEventArgs(graphics, new Rectangle(0, 0, 62, 17)));
                graphics.FillRectangle(Brushes.White, 0, 0, 1, 1);
            }
        }
    }
}
