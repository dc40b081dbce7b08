using System;
using System.Collections.Generic;
using System.Numerics;
using System.Threading.Tasks;
using Agents;
using BRASATRA.ObjectModel.Interfaces;
using ProcessorArrays;
using Signals;
using Xunit;

namespace Tests
{
    public class AgentsTests
    {
        private static readonly SignalContext Grid = new SignalContext(new[] { 100.0, 1000.0 });

        private static void WaitFor(Agent agent)
        {
            Assert.True(Task.Run(agent.Wait).Wait(10000), "the agent did not catch up");
        }

        [Fact]
        public void SinkAgentUpdatesItsOutputFromItsDataObjects()
        {
            var input = new SignalBuffer(1, false, Grid);
            input.Values[0][0] = 2;
            input.Values[0][1] = new Complex(0, 1);
            var gain = new ChangeableGain { GainValue = new GainValue(3) };
            var output = new SignalBuffer(1, true, Grid);
            var sink = new ProcessorSink(new ProcessorConnector(gain, DataObjectType.AsyncStream), input, output);
            try
            {
                Assert.Equal(Agent.AgentState.Running, sink.State);
                input.Pause();
                WaitFor(sink);
                Assert.Equal(ObjectState.Ready, output.Status);
                Assert.Equal(6, output.Values[0][0].Real, 9);
                Assert.Equal(3, output.Values[0][1].Imaginary, 9);

                gain.GainValue = new GainValue(0.5);
                WaitFor(sink);
                Assert.Equal(1, output.Values[0][0].Real, 9);
                Assert.Throws<AgentException>(() => new ProcessorSink(new ProcessorConnector(gain, DataObjectType.AsyncStream), input, output));
            }
            finally
            {
                Assert.True(sink.HaltAsync().Wait(10000));
            }
            Assert.Equal(Agent.AgentState.Stopped, sink.State);
            Assert.Null(output.Worker);
        }

        [Fact]
        public void FailingProcessorLeavesTheOutputIdleWithoutNewData()
        {
            var input = new SignalBuffer(1, false, Grid);
            var shortFilter = new TransferFunction(new SignalContext(new[] { 100.0 }));
            var output = new SignalBuffer(1, true, Grid);
            var sink = new ProcessorSink(new ProcessorConnector(new ChangeableFilter(new FilterProcessor(shortFilter)), DataObjectType.StandardObject), input, output);
            var changes = 0;
            var sawReady = false;
            output.Ended += (sender, args) => { changes++; sawReady |= output.Status == ObjectState.Ready; };
            try
            {
                input.Pause();
                WaitFor(sink);
                Assert.True(changes >= 2);
                Assert.False(sawReady);
                Assert.Equal(ObjectState.Idle, output.Status);
            }
            finally
            {
                Assert.True(sink.HaltAsync().Wait(10000));
            }
        }

        private class FailingSink : Agent
        {
            public FailingSink(SignalBuffer input, SignalBuffer output) : base(output) { AddSource(input); InitializeScheduler(); }
            protected override void Terminate() { }
            protected override void UpdateSink(IList<IWorkItem> sources) => throw new InvalidOperationException("the sink failed");
        }

        [Fact]
        public void WaitReportsAFailedUpdateInsteadOfBlocking()
        {
            var input = new SignalBuffer(1, false, Grid);
            var sink = new FailingSink(input, new SignalBuffer(1, true, Grid));
            var wait = Task.Run(sink.Wait);
            var error = Assert.Throws<AggregateException>(() => wait.Wait(10000));
            Assert.IsType<AgentException>(error.GetBaseException());
        }

        private class Node : LockedCloneable, INodeObservable
        {
            public IEnumerable<Type> GetChildTypes() => new[] { typeof(Node) };
            public IEnumerable<INodeObservable> GetChildren() => new INodeObservable[0];
            public event NodeChangedHandler ChildAdded { add { } remove { } }
            public event NodeChangedHandler ChildRemoved { add { } remove { } }
            public event NodePropertyChangedHandler ChildPropertyChanged { add { } remove { } }
            protected override void LockForCloneImpl() { }
            protected override void UnlockAfterCloneImpl() { }
            protected override object GetEmptyClone() => new Node();
            protected override void FillEmptyClone(object clone, IDictionary<Shared.CloneKey, object> cloneMap) { }
        }

        [Fact]
        public void ClonedTrackerListsAndRemovesTheClonesOfItsObjects()
        {
            var tracker = new ChangeTracker();
            var node = new Node();
            tracker.NotifyAdded(node);
            tracker.Begin();
            var clone = (ChangeTracker)tracker.Execute(new Dictionary<Shared.CloneKey, object>());
            tracker.End();
            var copy = Assert.Single(clone.GetTrackedObjects());
            Assert.NotSame(node, copy);
            clone.NotifyRemoved(copy);
            Assert.Empty(clone.GetTrackedObjects());
            Assert.Same(node, Assert.Single(tracker.GetTrackedObjects()));
        }

        [Fact]
        public void WeakPairMapDropsDeadEntriesWhilePutsOnlyRenewKnownConsumers()
        {
            var map = new WeakPairMap<object, object>();
            object a = new object(), b = new object(), product = new object();
            map.Put(a, product);
            map.Put(b, product);
            var put = new System.Threading.Thread(() => map.Put(new object(), new object()));
            put.Start();
            put.Join();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            for (int i = 0; i < 3; i++)
                map.Put(a, product);
            var buckets = (System.Collections.IDictionary)typeof(WeakPairMap<object, object>).GetField("buckets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(map);
            Assert.Equal(2, buckets.Count);
            Assert.Same(product, map.Get(b).Value);
        }

        [Fact]
        public void ManualDataObjectOpensRunsAndClosesAgain()
        {
            var item = new ProcessorConnector(new ChangeableGain(), DataObjectType.ManualRefresh);
            Assert.Equal(ObjectState.Closed, item.Status);
            Assert.False(item.CanStart());
            item.Cancel();
            Assert.True(item.CanStart());
            Assert.True(item.TrySetProgress(0.5f));
            Assert.Equal(0.5f, item.Progress);
            var run = item.RunAsync();
            Assert.False(run.IsCompleted);
            item.Pause();
            Assert.True(run.IsCompleted);
            Assert.Equal(ObjectState.Ready, item.Status);
            item.Reset();
            Assert.Equal(ObjectState.Closed, item.Status);
            Assert.Throws<NotImplementedException>(() => new ProcessorConnector(new ChangeableGain(), DataObjectType.SyncStream));
        }
    }
}
