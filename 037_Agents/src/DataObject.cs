/*
 * Tracks a data object's lifecycle as a small state machine and tells registered agents when its
 * data may have changed. Most operations ask the current state object for a successor under
 * syncRoot. Getting the same instance back means no transition; a new instance is stored, and
 * after the lock is released it wakes agents and raises Ended. Ready states carry a version number
 * that agents compare with the one they last processed. The constructor's type picks the state
 * family, and RunAsync returns a task tied to the attached worker, to readiness, or to the next
 * Pause.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BRASATRA.ObjectModel.Interfaces;

namespace Agents {
    /// <summary>
    /// States a data object can report.
    /// </summary>
    public enum ObjectState : int {
        /// <summary>
        /// The object is closed and does not take updates.
        /// </summary>
        Closed,

        /// <summary>
        /// The object is open and waits for an update to start.
        /// </summary>
        Idle,

        /// <summary>
        /// An update is running and reports its progress.
        /// </summary>
        InProgress,

        /// <summary>
        /// The object holds data with a valid msg count.
        /// </summary>
        Ready
    }

    /// <summary>
    /// Implements a DataObject with the client API <see cref="IWorkItem"/>
    /// </summary>
    public abstract class DataObject : IWorkItem {
        /// <summary>
        /// Agents registered through AddAgent, which Agent reaches via Options; each is woken on
        /// state changes and on every Pause, separately from the single worker.
        /// </summary>
        private readonly List<Agent> agents = new();
        /// <summary>
        /// Guards agents, waiters, worker and state; agents and event handlers are notified only
        /// after it is released.
        /// </summary>
        private readonly object syncRoot = new();
        /// <summary>
        /// Tasks handed out by RunAsync when no worker is attached and the object is not Ready;
        /// only Pause completes them.
        /// </summary>
        private readonly List<TaskCompletionSource<int>> waiters = new();
        /// <summary>
        /// The single IWorker set by Attach; while it is set, RunAsync defers to its FinishAsync.
        /// </summary>
        private IWorker worker;
        /// <summary>
        /// Current state object; transitions replace it under syncRoot, and a transition method
        /// that returns the same instance signals that nothing changed.
        /// </summary>
        private DataObjectStateBase state;
        private readonly DataObjectType objectType;
        private EventHandler ended;
        private PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// AutoRefresh starts idle; ManualRefresh starts closed and needs Cancel before CanStart
        /// can succeed; AsyncStream is Ready at once with version 0; SyncStream throws
        /// NotImplementedException.
        /// </summary>
        protected DataObject(DataObjectType type) {
            objectType = type;

            switch (type) {
                case DataObjectType.AutoRefresh:
                    state = new AutoIdleState();
                    break;
                case DataObjectType.ManualRefresh:
                    state = new ManualClosedState();
                    break;
                case DataObjectType.AsyncStream:
                    state = new StreamState();
                    break;
                default:
                    throw new NotImplementedException("Type not available yet.");
            }
        }

        protected DataObject(bool fikh) { }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while agents are added
        /// or removed on other threads.
        /// </summary>
        public IList<Agent> Children {
            get {
                lock (syncRoot) {
                    return agents.ToList();
                }
            }
        }

        public DataObjectType GetObjectType()
        {
            return objectType;
        }

        public IWorker Worker => worker;

        public event EventHandler Ended
        {
            add
            {
                // Lock-free subscription: read the delegate, build the combined one, and publish
                // it with CompareExchange only if the field still holds what was read; otherwise
                // retry with the returned value, so concurrent subscribers are not lost.
                var eventHandler = ended;
                EventHandler eventHandler2;

                do {
                    eventHandler2 = eventHandler;
                    var value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref ended, value2, eventHandler2);
                } while (eventHandler != eventHandler2);
            }
            remove
            {
                // Same retry loop with Delegate.Remove; removing a handler that was never added
                // leaves the field's delegate unchanged.
                var eventHandler = ended;
                EventHandler eventHandler2;

                do {
                    eventHandler2 = eventHandler;
                    var value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref ended, value2, eventHandler2);
                } while (eventHandler != eventHandler2);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged {
            add
            {
                // Uses the same compare-and-swap retry as Ended.
                var propertyChangedEventHandler = propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;

                do {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    var value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
                } while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
            remove
            {
                var propertyChangedEventHandler = propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;

                do {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    var value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
                } while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
        }

        /// <summary>
        /// Returns this object itself, so code holding it as an IWorkItem, as Agent does, can reach
        /// AddAgent, RemoveAgent and TryGetVersion through Options.
        /// </summary>
        public DataObject Options => this;

        #region IWorkItem interface

        public void Attach(IWorker agent) {
            lock (syncRoot) {
                // One worker at a time: a second Attach throws even when it passes the same agent
                // again.
                if (worker != null) {
                    throw new AgentException(this, "Multiple sources registered!");
                }

                worker = agent;
            }
        }

        public void Detach(IWorker agent) {
            lock (syncRoot) {
                if (worker == null) {
                    throw new AgentException(this, "Tried to unregister, when not registered!");
                }

                // Compares identity, so only the instance that attached may detach; the worker's
                // Equals is not consulted.
                if (!ReferenceEquals(worker, agent)) {
                    throw new AgentException(this, "Tried to unregister not registered agent!");
                }

                worker = null;
            }
        }

        public ObjectState Status
        {
            get
            {
                lock (syncRoot)
                {
                    return state.GetStatus();
                }
            }
        }

        /// <summary>
        /// Starts an update only from Idle, asking the state for its progress successor at 0:
        /// AutoIdleState gives AutoProgressState(0), ManualIdleState gives ManualProgressState(0).
        /// Closed, InProgress and Ready return false, so of two concurrent callers only the first
        /// under the lock succeeds.
        /// </summary>
        public bool CanStart() {
            bool changed;

            lock (syncRoot) {
                if (state.GetStatus() != ObjectState.Idle) {
                    return false;
                }

                var next = state.SetProgress(0.0f);
                changed = !ReferenceEquals(next, state);
                state = next;
            }

            // Agents and Ended handlers run outside the lock.
            if (changed) {
                OnStateChanged();
            }

            return true;
        }

        /// <summary>
        /// Only an InProgress state takes the value; progress states store it in place and return
        /// themselves, so state is not replaced. Only PropertyChanged("Progress") is raised and
        /// agents are not woken; in any other state, such as Idle, it returns false and raises
        /// nothing.
        /// </summary>
        public bool TrySetProgress(float progress)
        {
            var progressSet = false;
            lock (syncRoot) {
                if (state.GetStatus() == ObjectState.InProgress) {
                    state.SetProgress(progress);
                    progressSet = true;
                }
            }

            if (progressSet) {
                RaisePropertyChanged("Progress");
            }

            return progressSet;
        }

        /// <summary>
        /// Via Complete, auto progress and completed states go back to AutoIdleState, and manual
        /// progress and ready states go to ManualClosedState; other states return themselves and
        /// nothing is raised. Agent.CollectUpdates calls this on its target when its sources
        /// changed.
        /// </summary>
        public void Reset() {
            bool changed;
            lock (syncRoot) {
                var next = state.Complete();
                changed = !ReferenceEquals(next, state);
                state = next;
            }

            if (changed) {
                OnStateChanged();
            }
        }

        /// <summary>
        /// AutoProgressState and CompletedState become a new CompletedState with the next version,
        /// ManualProgressState becomes ManualReadyState, and StreamState increments its own version
        /// and stays the same instance.
        /// </summary>
        public void Pause() {
            bool changed;
            lock (syncRoot) {
                var next = state.Advance();
                changed = !ReferenceEquals(next, state);
                state = next;
                // Every RunAsync waiter is released, even when Advance made no transition.
                foreach (var tcs in waiters) {
                    tcs.SetResult(0);
                }
                waiters.Clear();
            }

            if (changed) {
                OnStateChanged();
            }

            // Runs regardless of changed, so a StreamState version bump, which keeps the same
            // instance, still wakes agents; after a real transition agents are woken by both
            // OnStateChanged and this call.
            WakeAgents();
        }

        /// <summary>
        /// Reading Status below takes syncRoot again on the same thread, which the reentrant lock
        /// permits. Reset, Cancel, Reset2 and Abort leave pending tasks untouched; only Pause
        /// completes them.
        /// </summary>
        public Task RunAsync()
        {
            Task result;

            lock (syncRoot) {
                if (worker != null) {
                    // let the source agent carry out the spec and return the agents task.
                    result = worker.FinishAsync();
                }
                else {
                    // In case no "agent Task" exists yet, create one and handle it as a regular future
                    if (Status == ObjectState.Ready) {
                        // return right away, the data is available already
                        result = Task.CompletedTask;
                    }
                    else {
                        // Handle waiting for the data object to finish
                        // Add future to list
                        var tcs = new TaskCompletionSource<int>();
                        waiters.Add(tcs);
                        result = tcs.Task;
                    }
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// 0 in idle and closed states, the last stored value while in progress, and 1 in
        /// CompletedState and ManualReadyState; StreamState reports 0 although it is Ready.
        /// </summary>
        public float Progress
        {
            get
            {
                lock (syncRoot)
                {
                    return state.GetProgress();
                }
            }
        }

        /// <summary>
        /// Fires a property change event for the property named after propertyName.
        /// </summary>
        /// <param name="propertyName">Name of the changed public property</param>
        protected void RaisePropertyChanged(string propertyName) {
            // The null-conditional call reads the field once, so a handler removed between check
            // and call cannot cause a null dereference.
            propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Registers an agent which gets woken up whenever this data object changes.
        /// </summary>
        /// <param name="agent"></param>
        internal void AddAgent(Agent agent) {
            // Duplicates are ignored, so an agent is woken once per notification however often it
            // registers.
            lock (syncRoot) {
                if (!agents.Contains(agent)) {
                    agents.Add(agent);
                }
            }
        }

        /// <summary>
        /// Removing an agent that is not registered does nothing.
        /// </summary>
        internal void RemoveAgent(Agent agent) {
            lock (syncRoot) {
                if (agents.Contains(agent)) {
                    agents.Remove(agent);
                }
            }
        }

        /// <summary>
        /// False while the state has no version yet (idle, progress and closed states), in which
        /// case Agent.CollectUpdates stops its cycle and resets its target; true for StreamState,
        /// CompletedState and ManualReadyState.
        /// </summary>
        internal bool TryGetVersion(out long version)
        {
            lock (syncRoot) {
                return state.TryGetVersion(out version);
            }
        }

        /// <summary>
        /// Snapshots the agent list under the lock and wakes each agent outside it, then raises
        /// Ended; callers invoke this after every transition, not only when an update ends.
        /// </summary>
        private void OnStateChanged() {
            List<Agent> input;
            lock (syncRoot) {
                input = agents.ToList();
            }

            foreach (var agent in input) {
                agent.Wake();
            }

            ended?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Reopens through Open: ClosedState gives AutoIdleState and ManualClosedState gives
        /// ManualIdleState; any other state is left as is.
        /// </summary>
        public void Cancel() {
            bool changed;
            lock (syncRoot) {
                var next = state.Open();
                changed = !ReferenceEquals(next, state);
                state = next;
            }

            if (changed) {
                OnStateChanged();
            }
        }

        /// <summary>
        /// Closes through Close: auto idle, progress and completed states become ClosedState, and
        /// manual idle and progress states become ManualClosedState. StreamState, ManualReadyState
        /// and the closed states do not change.
        /// </summary>
        public void Reset2() {
            bool changed;
            lock (syncRoot) {
                var next = state.Close();
                changed = !ReferenceEquals(next, state);
                state = next;
            }

            if (changed) {
                OnStateChanged();
            }
        }

        /// <summary>
        /// Abandons the running update of this object
        /// </summary>
        protected void Abort() {
            bool changed;
            lock (syncRoot) {
                // Auto progress and completed states return to AutoIdleState; manual idle,
                // progress and ready states go to ManualClosedState; StreamState and closed states
                // stay.
                var next = state.Abandon();
                changed = !ReferenceEquals(next, state);
                state = next;
            }

            if (changed) {
                OnStateChanged();
            }
        }

        /// <summary>
        /// Same snapshot-and-wake as OnStateChanged, without raising Ended.
        /// </summary>
        private void WakeAgents() {
            List<Agent> input;
            lock (syncRoot) {
                input = agents.ToList();
            }

            foreach (var agent in input) {
                agent.Wake();
            }
        }

        #region internal types

        /// <summary>
        /// Default transitions return this, which callers read as no transition, so subclasses
        /// override only the moves their state allows. The default has no version and progress 0.
        /// </summary>
        private abstract class DataObjectStateBase {
            public abstract ObjectState GetStatus();

            /// <summary>
            /// Copies a state together with its stored progress or version.
            /// </summary>
            public abstract DataObjectStateBase Clone();

            public virtual DataObjectStateBase Close() {
                return this;
            }

            public virtual DataObjectStateBase Open()
            {
                return this;
            }

            public virtual DataObjectStateBase SetProgress(float value) {
                return this;
            }

            public virtual DataObjectStateBase Advance() {
                return this;
            }

            public virtual DataObjectStateBase Complete() {
                return this;
            }

            public virtual DataObjectStateBase Abandon() {
                return this;
            }

            public virtual bool TryGetVersion(out long value) {
                value = 0L;
                return false;
            }

            public virtual float GetProgress() {
                return 0f;
            }

            public virtual bool IsIdle() {
                return false;
            }
        }

        /// <summary>
        /// Idle state of the auto-refresh family; it has no version, so an agent checking it sees
        /// no data yet.
        /// </summary>
        private class AutoIdleState : DataObjectStateBase {
            public override DataObjectStateBase SetProgress(float value) {
                return new AutoProgressState(value);
            }

            public override bool IsIdle() {
                return true;
            }

            public override DataObjectStateBase Close() {
                return new ClosedState();
            }

            public override ObjectState GetStatus() {
                return ObjectState.Idle;
            }

            public override DataObjectStateBase Clone() {
                return new AutoIdleState();
            }
        }

        /// <summary>
        /// Holds a mutable progress value; Advance yields fresh data with a new version, while
        /// Complete and Abandon both return to idle without data.
        /// </summary>
        private class AutoProgressState : DataObjectStateBase {
            private float progress;

            public AutoProgressState(float value) {
                progress = value;
            }

            public override DataObjectStateBase Clone() {
                return new AutoProgressState(progress);
            }

            public override ObjectState GetStatus() {
                return ObjectState.InProgress;
            }

            public override DataObjectStateBase SetProgress(float value) {
                progress = value;
                return this;
            }

            public override DataObjectStateBase Close() {
                return new ClosedState();
            }

            public override DataObjectStateBase Complete() {
                return new AutoIdleState();
            }

            public override float GetProgress() {
                return progress;
            }

            public override DataObjectStateBase Abandon() {
                return new AutoIdleState();
            }

            public override DataObjectStateBase Advance() {
                return new CompletedState();
            }
        }

        /// <summary>
        /// Always Ready, with a version that starts at 0 and grows by one per Pause; it has no
        /// open, close or abandon moves. Agent registers a source at -1, so version 0 already
        /// counts as changed on its first cycle (-1 &lt; 0).
        /// </summary>
        private class StreamState : DataObjectStateBase {
            private long version;

            public override ObjectState GetStatus() {
                return ObjectState.Ready;
            }

            public override DataObjectStateBase Clone()
            {
                return new StreamState {
                    version = version
                };
            }

            public override bool TryGetVersion(out long value) {
                value = version;
                return true;
            }

            public override DataObjectStateBase Advance() {
                version++;
                return this;
            }
        }

        /// <summary>
        /// Ready state of the auto-refresh family; each construction takes a new version, so each
        /// Pause yields a number no earlier CompletedState had.
        /// </summary>
        private class CompletedState : DataObjectStateBase {
            public CompletedState() {
                // The counter is static and shared by every data object, so versions only grow
                // across objects; the increment is atomic, since callers hold only their own
                // object's lock.
                version = Interlocked.Increment(ref nextVersion) - 1;
            }

            /// <summary>
            /// The parameterless constructor still draws a number from the counter before the
            /// initializer overwrites version, so each clone advances the counter by one.
            /// </summary>
            public override DataObjectStateBase Clone() {
                return new CompletedState {
                    version = version
                };
            }

            public override DataObjectStateBase Close() {
                return new ClosedState();
            }

            public override ObjectState GetStatus() {
                return ObjectState.Ready;
            }

            public override bool TryGetVersion(out long value) {
                value = version;
                return true;
            }

            public override DataObjectStateBase Abandon() {
                return new AutoIdleState();
            }

            public override DataObjectStateBase Complete() {
                return new AutoIdleState();
            }

            public override DataObjectStateBase Advance() {
                return new CompletedState();
            }

            public override float GetProgress() {
                return 1f;
            }

            /// <summary>
            /// Starts at 1: the first construction increments it to 2 and subtracts one, giving
            /// version 1; the next gives 2.
            /// </summary>
            private static long nextVersion = 1L;
            private long version;
        }

        /// <summary>
        /// Closed state of the auto-refresh family; only Cancel, through Open, leaves it, back to
        /// AutoIdleState.
        /// </summary>
        private class ClosedState : DataObjectStateBase {
            public override DataObjectStateBase Open()
            {
                return new AutoIdleState();
            }

            public override ObjectState GetStatus()
            {
                return ObjectState.Closed;
            }

            public override DataObjectStateBase Clone()
            {
                return new ClosedState();
            }
        }

        /// <summary>
        /// Initial state for ManualRefresh; Cancel opens it to ManualIdleState.
        /// </summary>
        private class ManualClosedState : DataObjectStateBase {
            public override DataObjectStateBase Open()
            {
                return new ManualIdleState();
            }

            public override ObjectState GetStatus()
            {
                return ObjectState.Closed;
            }

            public override DataObjectStateBase Clone()
            {
                return new ManualClosedState();
            }
        }

        /// <summary>
        /// Unlike AutoIdleState, Abandon here closes the object instead of leaving it idle.
        /// </summary>
        private class ManualIdleState : DataObjectStateBase {
            public override DataObjectStateBase Clone()
            {
                return new ManualIdleState();
            }

            public override ObjectState GetStatus()
            {
                return ObjectState.Idle;
            }

            public override DataObjectStateBase Close() {
                return new ManualClosedState();
            }

            public override DataObjectStateBase SetProgress(float value) {
                return new ManualProgressState(value);
            }

            public override DataObjectStateBase Abandon() {
                return new ManualClosedState();
            }
        }

        /// <summary>
        /// Every exit other than Advance closes the object, so after Complete or Abandon a Cancel
        /// is needed before the next CanStart succeeds.
        /// </summary>
        private class ManualProgressState : DataObjectStateBase {
            private float progress;

            public ManualProgressState(float value) {
                progress = value;
            }

            public override DataObjectStateBase Clone() {
                return new ManualProgressState(progress);
            }

            public override ObjectState GetStatus() {
                return ObjectState.InProgress;
            }

            public override DataObjectStateBase SetProgress(float value) {
                progress = value;
                return this;
            }

            public override DataObjectStateBase Abandon() {
                return new ManualClosedState();
            }

            public override DataObjectStateBase Complete() {
                return new ManualClosedState();
            }

            public override DataObjectStateBase Advance() {
                return new ManualReadyState();
            }

            public override DataObjectStateBase Close() {
                return new ManualClosedState();
            }

            public override float GetProgress() {
                return progress;
            }
        }

        /// <summary>
        /// Ready state of the manual family. It does not override Close or Advance, so Reset2 and
        /// Pause leave it Ready with the same version, while Reset and Abort close it.
        /// </summary>
        private class ManualReadyState : DataObjectStateBase {
            private long version;

            public ManualReadyState() {
                version = Interlocked.Increment(ref nextVersion) - 1;
            }

            public override ObjectState GetStatus() {
                return ObjectState.Ready;
            }

            public override DataObjectStateBase Clone()
            {
                return new ManualReadyState {
                    version = version
                };
            }

            public override bool TryGetVersion(out long value) {
                value = version;
                return true;
            }

            public override DataObjectStateBase Abandon() {
                return new ManualClosedState();
            }

            public override DataObjectStateBase Complete() {
                return new ManualClosedState();
            }

            public override float GetProgress() {
                return 1f;
            }

            /// <summary>
            /// A counter separate from CompletedState's, so manual and auto versions are numbered
            /// independently and can repeat each other; starting at 1, the first version is 1.
            /// </summary>
            private static long nextVersion = 1L;
        }
        #endregion
    }
}
