using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Utils;

namespace Agents {

    /// <summary>
    /// Agents are the observers who can read the data from the data
    /// objects. The base is the key to build a proper readout state 
    /// machine which only starts to fetch data, when the data 
    /// has changed since the last readout.
    /// </summary>
    public abstract class Agent : IWorker, IDisposable {
        /// <summary>
        /// states the agent can run in
        /// </summary>
        public enum AgentState {
            /// <summary>
            /// initial agent state right after creation
            /// </summary>
            Created,

            /// <summary>
            /// agent is started, but does not yet operate its thread
            /// </summary>
            Running,

            /// <summary>
            /// running thread of agent was stopped, but still needs a final callback in order
            /// to be complete 
            /// </summary>
            Stopping,

            /// <summary>
            /// agent was completed
            /// </summary>
            Stopped
        }

        /// <summary>
        /// Holds the connected data objects with the msg count of their last
        /// processed update
        /// </summary>
        private Dictionary<IWorkItem, long> sources = new();

        /// <summary>
        /// Scratch copy of sources taken under the lock at the start of each cycle, so version
        /// checks run outside the lock without racing AddSource or RemoveSource.
        /// </summary>
        private readonly Dictionary<IWorkItem, long> sourcesSnapshot = new();

        /// <summary>
        /// Holds data objects by msg count
        /// </summary>
        private Dictionary<IWorkItem, long> sourceVersions = new();

        /// <summary>
        /// sources registered to dataobject since agent's last update
        /// </summary>
        private readonly List<IWorkItem> changedSources = new();

        /// <summary>
        /// Holds an update wait time. If greater or equal than zero
        /// it will sleep this amount of milli seconds before it rechecks the sources
        /// </summary>
        private int pollInterval = -1;

        /// <summary>
        /// The data object this agent is attached to as worker; RunCycle reads its Status and calls
        /// Reset on it, so it must be set before the scheduler runs.
        /// </summary>
        private IWorkItem target;
        private readonly object syncRoot = new();

        /// <summary>
        /// Used as a thread termination guard
        /// </summary>
        private CancellationTokenSource cancellation = new();

        /// <summary>
        /// Thread priority the agent should use.
        /// </summary>
        private ThreadPriority priority = ThreadPriority.Normal;

        /// <summary>
        /// Handle states and Transitions as a state machine
        /// </summary>
        protected IActionQueue scheduler = new EventWorker();

        /// <summary>
        /// Set only by OnSchedulerDrained; State reports Stopped and Halt returns only after that.
        /// </summary>
        private bool isTerminated;

        /// <summary>
        /// Holds the first exception caught in Transition; afterwards every public entry point
        /// throws it wrapped in an AgentException.
        /// </summary>
        private Exception threadException;

        /// <summary>
        /// Holds instance until the future is rejected or fullfilled. When
        /// rejection occurs the specific future exception is thrown.
        /// </summary>
        private TaskCompletionSource<int> termination;

        /// <summary>
        /// Holds the number of sources handled by the last update.
        /// </summary>
        private int updateCount;

        /// <summary>
        /// Callers of Wait parked until a cycle ends with everything up to date; Transition
        /// releases or re-queues them.
        /// </summary>
        private List<TaskCompletionSource<int>> waiters = new();

        /// <summary>
        /// Attaching the agent as worker of the target makes the target's RunAsync forward to
        /// FinishAsync; a second agent on the same target throws.
        /// </summary>
        protected Agent(IWorkItem source) {
            target = source;
            if (source != null) {
                target.Attach(this);
            }
        }

        protected Agent(bool fikh) { }

        /// <summary>
        /// Derived from the scheduler flags plus isTerminated, so Stopping covers the span between
        /// a stop request and the drained callback.
        /// </summary>
        public AgentState State {
            get {
                ThrowIfFaulted();
                if (!scheduler.IsStarted) {
                    return AgentState.Created;
                }

                if (!scheduler.IsStopRequested) {
                    return AgentState.Running;
                }

                if (!isTerminated) {
                    return AgentState.Stopping;
                }

                return AgentState.Stopped;
            }
        }

        /// <summary>
        /// Only the first call does any work; later calls return early and HaltAsync keeps handing
        /// out the same termination task.
        /// </summary>
        public void Stop() {
            // if new call, save task completion source to be notified on start termination
            if (termination != null) {
                return;
            }

            termination = new TaskCompletionSource<int>();
            ThrowIfFaulted();

            // Cancel, unregister, clear and flush run under one lock so no Wake can slip a new
            // item in between.
            lock (syncRoot) {
                // signal termination
                cancellation.Cancel();

                // remove update connection to data object
                foreach (var current in sources.Keys) {
                    // Stops the sources from waking this agent; the source dictionary itself is
                    // left as it is.
                    current.Options.RemoveAgent(this);
                }

                // no more input on this FSM for sure
                scheduler.Clear();

                // invoke special termination request where derived agents may implement a needed action.
                // Normally the thread then shuts down on its own.
                Terminate();

                // let FSM run for the last time
                // doesn't signal to termination source but does a transition!
                scheduler.Flush();
            }
        }

        /// <summary>
        /// Blocks until the agent has terminated or the given timespan has passed
        /// </summary>
        /// <param name="timeoutTicks"></param>
        /// <exception cref="Exception"></exception>
        public void Halt(long timeoutTicks = long.MaxValue) {
            ThrowIfFaulted();

            // Polls IsTerminated; the default long.MaxValue ticks makes this effectively wait
            // forever.
            TimeoutManager.TestAgainstTimeout(IsTerminated, new TimeSpan(timeoutTicks), null, () => {
                throw new Exception(
                    $"This agent failed to terminate in the given timespan.");
            });
        }

        public Task HaltAsync() {
            Stop();
            return termination.Task;
        }

        /// <returns>A task which finishes when all inputs have reported the latest update as
        /// being loaded into the agent updater.</returns>
        public Task FinishAsync() {
            // Holding the lock only while the source tasks are built; once all sources finish,
            // Wait blocks the continuation until the agent has processed them.
            lock (syncRoot)
                return Task.WhenAll(Sources.Select(source => source.RunAsync())).ContinueWith(task => Wait());
        }

        /// <summary>
        ///     Blocks and waits for all inputs getting updated into this agent.
        ///     <para>
        ///         Attention : When an update is done as soon as this function is called, the method will
        ///         block until all other Agent instances are also updated. Then it will also block until
        ///         this Agent instance is done with its own Update method.
        ///     </para>
        /// </summary>
        public void Wait() {
            TaskCompletionSource<int> tcs;

            lock (syncRoot)
            {
                // Flush forces a transition, so the waiter added next is released by a cycle that
                // runs after this call.
                scheduler.Flush();
                tcs = new TaskCompletionSource<int>();

                waiters.Add(tcs);
            }

            // Never released if every later cycle asks to loop again, so this can block for as
            // long as the sources keep changing.
            tcs.Task.Wait();
        }

        public ThreadPriority Priority {
            get { return priority; }
            set {
                // Priority picks the scheduler type in InitializeScheduler, so it only has an
                // effect before the agent is started.
                if (State != AgentState.Created) {
                    throw new AgentException("Cannot set Priority on already started agent.");
                }

                priority = value;
            }
        }

        /// <summary>
        ///     Shuts down the Agent instance, when it's not done as yet.
        /// </summary>
        public void Dispose() {
            Stop();
        }

        #region down down here is a tone of internal methods ...

        /// <summary>
        /// Iterator to registered sources
        /// </summary>
        internal IEnumerable<IWorkItem> Sources => sources.Keys;

        internal IWorkItem Target => target;

        /// <summary>
        /// Gets or sets the number of sources handled by the last update.
        /// </summary>
        private int UpdateCount {
            get => updateCount;
            set => updateCount = value;
        }

        [Obsolete("This is deprecated. Use CurrentCancellationToken instead.")]
        protected bool CancellationRequested {
            get {
                ThrowIfFaulted();
                return cancellation.IsCancellationRequested;
            }
        }

        protected CancellationToken CurrentCancellationToken => cancellation.Token;

        protected void SetPollInterval(int interval) {
            ThrowIfFaulted();
            pollInterval = interval;
        }

        protected void SetSource(IWorkItem source)
        {
            ThrowIfFaulted();
            target = source;
        }

        /// <summary>
        /// Normal priority runs on the shared pool; any other priority gets its own ThreadWorker,
        /// because pool threads cannot be given a priority.
        /// </summary>
        protected void InitializeScheduler() {
            // Determine the type of scheduler and assign it accordingly.
            if (priority == ThreadPriority.Normal) {
                scheduler = new PoolWorker();
            }
            else {
                scheduler = new ThreadWorker(priority);
            }

            // set transition as async FSM delegate
            scheduler.Enqueue(Transition);

            // set state machine end event handler
            scheduler.Drained += OnSchedulerDrained;
        }

        /// <summary>
        /// <para>Hook method for child classes to use, like they want.</para>
        /// <para>The Terminate method is invoked when dispose is called from user threads (outside).</para>
        /// </summary>
        protected abstract void Terminate();

        /// <summary>
        /// <para>Hook method needed to be implemented by the child class.</para>
        /// <para>It's invoked after a new update was discovered to be done and 
        /// passes the data sources to the caller so it can decide which data to process further in the child </para>
        /// <para>This call is made by the agent thread.</para>
        /// </summary>
        /// <param name="updatedItems">A list of data object which were updated since the last call</param>
        protected abstract void UpdateSink(IList<IWorkItem> updatedItems);

        /// <summary>
        /// Called when new update gets evaluated and agent thread should process
        /// See <see cref="UpdateSink"/>
        /// </summary>
        internal void Wake() {
            // Cancelling the current token tells a running UpdateSink that newer data is waiting;
            // ProcessUpdate hands out a fresh token before the next sink call.
            ThrowIfFaulted();

            lock (syncRoot) {
                cancellation.Cancel();
                scheduler.Flush();
            }
        }

        protected void AddSource(IWorkItem source) {
            ThrowIfFaulted();

            // This check runs outside the lock, so a Stop on another thread can still race with
            // it.
            if (scheduler.IsStopRequested) {
                throw new AgentException("It's not allowed to add sources after an Agent was halted.");
            }

            lock (syncRoot) {
                // Version -1 is below any version a source reports, so the next cycle treats the
                // new source as changed.
                sources[source] = -1;
                source.Options.AddAgent(this);
            }

            Wake();
        }

        protected void RemoveSource(IWorkItem source) {
            ThrowIfFaulted();

            lock (syncRoot) {
                sources.Remove(source);
                source.Options.RemoveAgent(this);
            }

            Wake();
        }

        /// <summary>
        ///     Collects the msg counts of all sources for the next agent update
        /// </summary>
        /// <returns>True if a source has no msg count available yet</returns>
        private bool CollectUpdates() {
            var isException = false;
            var changed = false;
            changedSources.Clear();
            sourceVersions.Clear();
            sourcesSnapshot.Clear();

            // Read before the snapshot: a count that differs from the last processed update marks
            // the set as changed even when no version moved.
            var count = UpdateCount;
            // clones sources dictionary
            lock (syncRoot) {
                foreach (var keyValuePair in sources) {
                    sourcesSnapshot.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }

            if (count != sourcesSnapshot.Count) {
                changed = true;
            }

            foreach (var keyValuePair2 in sourcesSnapshot) {
                if (keyValuePair2.Key.Options.TryGetVersion(out var version)) {
                    sourceVersions[keyValuePair2.Key] = version;

                    // Strictly smaller: an equal version counts as already processed.
                    if (keyValuePair2.Value < version) {
                        changed = true;
                        changedSources.Add(keyValuePair2.Key);
                    }
                }
                else {
                    isException = true;
                    // A single source without a version aborts collection, and RunCycle then
                    // resets the target instead of processing.
                    break;
                }
            }

            if (changed) {
                target.Reset();
            }

            return isException;
        }

        /// <summary>
        /// Compares same data of agent FSM updates.
        /// </summary>
        /// <returns>True if the data msg counter or time changed in the meantime.</returns>
        private bool SourcesChanged() {
            foreach (var keyValuePair in sourcesSnapshot) {
                if (!keyValuePair.Key.Options.TryGetVersion(out var version)) {
                    return true;
                }

                if (!sourceVersions.TryGetValue(keyValuePair.Key, out var processedVersion)) {
                    return true;
                }

                if (processedVersion != version) {
                    return true;
                }
            }

            return false;
        }

        private void ProcessUpdate() {
            lock (syncRoot) {
                // Skips the update when sources were added or removed since collection, because
                // the swap would then drop or keep stale entries; the next Wake runs a fresh
                // cycle.
                if (SourceListChanged() || scheduler.IsStopRequested) {
                    return;
                }

                // After the swap, sources holds the versions just seen, which become the baseline
                // for the next cycle; the old dictionary is reused as scratch space.
                SwapVersions();
                UpdateCount = sources.Count;
                cancellation = new CancellationTokenSource();
            }

            // Runs outside the lock so sink code may call AddSource or RemoveSource without
            // deadlocking.
            UpdateSink(changedSources);
        }

        private void SwapVersions() {
            var dictionary = sources;
            sources = sourceVersions;
            sourceVersions = dictionary;
        }

        /// <summary>
        /// Detects the change of the registered <see cref="IWorkItem"/> data sources over
        /// time since the last agent updateas occured.
        /// </summary>
        /// <returns>True if the source list changed</returns>
        private bool SourceListChanged() {
            if (sources.Keys.Count != sourceVersions.Count) {
                return true;
            }

            foreach (var dataObject in sources.Keys) {
                if (!sourceVersions.ContainsKey(dataObject)) {
                    return true;
                }
            }

            return false;
        }

        private void Transition() {
            List<TaskCompletionSource<int>> tmp = null;
            try {

                lock (syncRoot)
                {
                    // Only waiters present when the cycle starts are answered by it; those added
                    // during the cycle wait for the next one.
                    tmp = waiters.ToList();
                    waiters.Clear();
                }

                var loop = RunCycle();

                if (loop)
                {
                    lock (syncRoot)
                    {
                        // this will keep all current waiting tasks, after the next transition.
                        waiters.AddRange(tmp);
                    }

                    // Looping re-queues a transition; the saved waiters are put back so they are
                    // released only after a cycle that finds everything up to date.
                    scheduler.Flush();
                }
                else
                {
                    lock (syncRoot)
                    {
                        foreach (var it in tmp)
                        {
                            it.SetResult(0);
                        }
                    }
                }
            } catch (Exception ex) {
                // keep exception for later on
                threadException = ex;

                if (tmp != null) {
                    var error = CreateException();
                    foreach (var it in tmp) {
                        it.TrySetException(error);
                    }
                }
            }
        }

        private void OnSchedulerDrained() {
            // Throws if some other worker is attached to the target, in which case termination is
            // never completed.
            target.Detach(this);
            isTerminated = true;

            // exit over sync value!
            if (threadException != null)
            {
                // HaltAsync callers see the thread fault as a faulted task instead of a normal
                // end.
                termination.SetException(CreateException());
            }
            else {
                termination.SetResult(0);
            }
        }

        /// <summary>
        ///     Waits for the agent to catch up with all its data sources.
        /// </summary>
        /// <returns>True: not caught up yet, retry cycle.
        ///     False: All up to date now.</returns>
        private bool RunCycle() {
            var empty = CollectUpdates();
            var result = false;

            // Processes only while the target is Idle and every source has a version; with a poll
            // interval set, the sources must also stay unchanged for the whole sleep.
            if (target.Status == ObjectState.Idle && !empty) {
                if (pollInterval < 0) {
                    ProcessUpdate();
                }
                else {
                    Thread.Sleep(pollInterval);

                    if (!SourcesChanged()) {
                        ProcessUpdate();
                    }
                    else {
                        result = true;
                    }
                }
            }
            else if (empty) {
                target.Reset();
            }

            return result;
        }
        /// <summary>
        /// Defined method to sync thread termination notification where needed
        /// </summary>
        public void Signal() => Transition();
        
        /// <summary>
        ///     Tests for a locally set exception of the agent thread.
        /// </summary>
        /// <exception cref="AgentException">Runtime error happened</exception>
        private void ThrowIfFaulted() {
            if (threadException != null) {
                throw CreateException();
            }
        }

        /// <summary>
        /// Creates the AgentException instance to throw
        /// </summary>
        /// <returns></returns>
        private AgentException CreateException() {
            return new AgentException(this, "This Agent terminated because an Exception occurred in its thread", threadException);
        }

        /// <summary>
        /// Test function passed to <see cref="TimeoutManager.TestAgainstTimeout{T}(Func{T},TimeSpan,Action{T},Action,Action,TimeSpan)"/>.
        /// </summary>
        /// <returns></returns>
        private bool IsTerminated() {
            return isTerminated;
        }

        private void Wait(Task task) {
            Wait();
        }
        #endregion
    }

    /// <summary>
    ///     Data object processing exception
    /// </summary>
    public class AgentException : Exception {
        internal AgentException(string message) : base(message) { }

        internal AgentException(Agent agent, string message, Exception inner) : base(
            "Agent exception:" + NewLine
                               + $"Type: {agent.GetType()}{NewLine}"
                               + "Message: " + message + NewLine
                               + $"InnerExceptionType: {inner.GetType()}{NewLine}"
                               + "InnerExceptionMessage: " + inner.Message + NewLine
                               + "Stack Trace: " + inner.StackTrace, inner) { }

        internal AgentException(DataObject dataObject, string message) : base("DataObject exception: Type: " + dataObject.GetObjectType() + " Message: " + message) { }
        static readonly string NewLine = Environment.NewLine;
    }
}
