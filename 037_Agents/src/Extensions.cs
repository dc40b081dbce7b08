namespace Agents {

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using Shared;
	
	public abstract class LockedCloneable : IExecutable {
		
		#region Locking around ToString / clone
		
		private bool unlockDone;

		/// <summary>
		/// This method is implemented by subclasses to adopt the behavior of taking out locks (if needed)
		/// to ensure that there are no race conditions during cloning / toString.
		/// </summary>
		protected abstract void LockForCloneImpl();
		
		private bool isMaster;

		/// <summary>
		/// This method is implemented by subclasses to adopt the behavior of unlocking the object after
		/// cloning. This works in conjunction with LockForCloneImpl.
		/// </summary>
		protected abstract void UnlockAfterCloneImpl();
		
		private readonly object instanceLock = new object();
		
		private static readonly object registryLock = new object();

		private static readonly Dictionary<int, List<Object>> lockedObjectsByThread =
			new Dictionary<int, List<Object>>();
		
		private bool IsOwnLock(Object lockObject) {
			return lockObject == instanceLock;
		}

		/// <summary>
		/// Acquires any locks necessary to perform the clone operation. This method must be
		/// called before doing any operation that will trigger a clone. Failure
		/// to call this method first may result in a deadlock.
		/// </summary>
		public void Begin() {
			List<Object> lockedObjects;
			
			// First, find any objects the current thread has locked so far.
			var threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
			
			lock(registryLock) {
				if(!lockedObjectsByThread.ContainsKey(threadId)) {
					lockedObjectsByThread[threadId] = new List<Object>();
				}
				
				lockedObjects = lockedObjectsByThread[threadId];
			}

			// Try locking. If we can't lock immediately, free the objects the current
			// thread holds and try to take all of them together with this one,
			// backing off between attempts.
			if (!Monitor.TryEnter(instanceLock)) {
				foreach (var o in lockedObjects) {
					Monitor.Exit(o);
				}

				lockedObjects.Add(instanceLock);
				
				int retries = 0;
				
				int n = lockedObjects.Count();
				
				while (true) {
					retries++;
					int i = 0;
					
					// The locks are tried in list order; stopping at the first one that fails
					// leaves exactly the first i entries held, and only those are released below.
					for (; i < n; i++) {
						if (!Monitor.TryEnter(lockedObjects[i])) {
							break;
						}
					}
					
					if (i == n) {
						break;
					}

					for (int j = 0; j < i; j++) {
						Monitor.Exit(lockedObjects[j]);
					}
					
					// The back-off grows with the attempt count: a yield at first, a random wait
					// of up to a second after 10 attempts, and after 20 a further wait of up to 99
					// × retries ms, so 30 attempts may wait up to 2970 ms more.
					Thread.Sleep(0);
					
					if(retries > 10) {
						Thread.Sleep(new Random().Next(1000));
					}
					
					if(retries > 20) {
						Thread.Sleep(new Random().Next(100) * retries);
					}
				}
			}
			else {
				lock(registryLock) {
					if(!lockedObjectsByThread.ContainsKey(threadId)) {
						lockedObjectsByThread[threadId] = new List<Object>();
					}
					
					lockedObjectsByThread[threadId].Add(instanceLock);
				}
			}

			// LockForCloneImpl runs only when this instance appears exactly once in the thread's
			// list, so a nested Begin on the same object does not lock the subclass state twice.
			if(lockedObjects.Count(IsOwnLock) == 1) {
				LockForCloneImpl();
			}
		}

		/// <summary>
		/// Unlocks any locks obtained by this object to facilitate cloning.
		/// This method should be called after any such operation completes,
		/// regardless of whether cloning happens or not. Failure to call this
		/// method is likely to result in deadlocks.
		/// </summary>

		public void End() {
			bool last = false;
			
			lock(registryLock) {
				// First, find the objects locked by the current thread.
				var threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
				lockedObjectsByThread[threadId].Remove(instanceLock);
				
				// Remove drops one occurrence only; if the same instance was entered again by this
				// thread, a copy remains and this End is not the last.
				if(lockedObjectsByThread[threadId].Count(IsOwnLockOnRelease) == 0) {
					last = true;
				}

				// The thread's entry is dropped once empty, so the registry keeps no lists for
				// threads that hold nothing.
				if(!lockedObjectsByThread[threadId].Any()) {
					lockedObjectsByThread.Remove(threadId);
				}
			}
			
			// UnlockAfterCloneImpl runs on the outermost End of a nested series, and the flag is reset
			// only by the outermost End so that the next Begin/End pair unlocks again.
			if (last && !unlockDone) {
				unlockDone = true;
				UnlockAfterCloneImpl();
			}
			
			if(last) {
				unlockDone = false;
			}
			
			// Each Begin holds instanceLock once through Monitor, which is reentrant, so every End
			// releases one hold.
			Monitor.Exit(instanceLock);
		}
		
		private bool IsOwnLockOnRelease(Object lockObject) {
			return lockObject == instanceLock;
		}

		#endregion
		
		#region Cloning
		
		private readonly CloneKey cloneKey = new CloneKey();

		/// <summary>
		/// This method is called to create an empty clone of the current object, i.e. an object with neither input
		/// nor output conditionals. Mostly, subclasses can simply return the "this" object;
		/// however, if the clone actually is a temporary clone that has different type, it can be provided.
		/// </summary>
		protected abstract Object GetEmptyClone();

		/// <summary>
		/// This method should make sure that 'clone' (which will typically be an object created by
		/// <see cref="GetEmptyClone"/>, and might be the current object) is fully populated (i.e. has all input
		/// and output conditionals) with clones of conditionals from the current object.
		/// </summary>
		/// <param name="clone">The empty clone as returned by <see cref="GetEmptyClone"/>.</param>
		/// <param name="cloneMap">
		/// A map keyed by objects in the source network, with clones in the
		/// target network as values.
		/// </param>
		protected abstract void FillEmptyClone(Object clone, IDictionary<CloneKey, Object> cloneMap);

		/// <summary>
		/// The object used to lock this instance.
		/// </summary>
		protected Object InstanceLock {
			get {
				return instanceLock;
			}
		}

		/// <summary>
		/// This method uses the cloning map and the <see cref="GetEmptyClone"/> and <see cref="FillEmptyClone"/>
		/// operations to create a target object based on the source object.
		/// </summary>
		/// <param name="cloneMap">
		/// A map keyed by objects in the source network, with clones in the
		/// target network as values.
		/// </param>
		/// <returns>The cloned equivalent of the current object.</returns>
		public Object Execute(IDictionary<CloneKey, Object> cloneMap) {
			// If the current object is marked as a master, it doesn't get cloned.
			if (isMaster) {
				return this;
			}
			
			
			// If the clone has already been created, return it.
			if (cloneMap.ContainsKey(cloneKey)) {
				return cloneMap[cloneKey];
			}

			// Else, create an empty clone. 
			var res = GetEmptyClone();
			// The empty clone is stored before it is filled, so FillEmptyClone can reach this
			// object again through a cycle and get the same clone instead of recursing without
			// end.
			cloneMap[cloneKey] = res;

			// Now populate it.
			FillEmptyClone(res, cloneMap);

			return res;
		}
		
		#endregion

		/// <summary>
		/// Marks the current object as a master. A master is a special object that
		/// never gets cloned in <see cref="Execute"/>; the object itself is returned instead.
		/// </summary>
		public bool IsEnabled {
			get {
				lock(instanceLock) {
					return isMaster; 
				}
			}
			set {
				lock(instanceLock) {
					isMaster = value;
				}
			}
		}
	}

	/// <summary>
	/// This is a wrapper around state objects, that is used when state objects have the possibility of being
	/// entered recursively in a tree of callbacks.
	/// </summary>
	public class StateMachine<TState> where TState : State  {
		private readonly Stack<TState> suspendedStates = new Stack<TState>();
		private TState currentState;
		
		/// <summary>
		/// The current state is pushed unchanged and is resumed, not re-entered, when the new state
		/// finishes.
		/// </summary>
		private void OnStateSuspended(State sender, State next) {
			Unsubscribe();
			suspendedStates.Push(CurrentState);
			CurrentState = (TState)next;
			EnterCurrent();
		}

		/// <summary>
		/// The current state of the state machine.
		/// </summary>
		public TState CurrentState {
			get {
				return currentState;
			}
			private set {
				currentState = value;
			}
		}

		/// <summary>
		/// The constructor of StateMachine merely initializes it in a state, and calls Enter on that state.
		/// </summary>
		/// <param name="initialState">The starting state.</param>
		public StateMachine(TState initialState) {
			CurrentState = initialState;
			EnterCurrent();
		}

		private void OnStateFinished(State sender, State next) {
			// Handlers are detached first, so a late event from the state being left does not
			// drive the machine again.
			Unsubscribe();
			
			if ((TState)sender != (TState)CurrentState)
				throw new Exception("Error in state machine: leaving state that is not "
				                    + "the current state. Multithreading problem?");

			// With states suspended, the next state passed by the finishing state is ignored and
			// the most recently suspended state is resumed instead.
			if (suspendedStates.Count == 0) {
				CurrentState = (TState)next;
				EnterCurrent();
			}
			else {
				CurrentState = suspendedStates.Pop();
				ResumeCurrent();
			}
		}

		private void ResumeCurrent() {
			Subscribe();
			CurrentState.Resume();
		}

		/// <summary>
		/// Handlers are attached before Enter, so a state that finishes or suspends inside Enter is
		/// still seen by the machine.
		/// </summary>
		private void EnterCurrent() {
			Subscribe();
			CurrentState.Enter();
		}
		
		private void Subscribe() {
			CurrentState.Finished += OnStateFinished;
			CurrentState.Suspended += OnStateSuspended;
		}

		private void Unsubscribe() {
			CurrentState.Finished -= OnStateFinished;
			CurrentState.Suspended -= OnStateSuspended;
		}
	}
	
	/// <summary>
	/// An abstraction for objects that will be used as states in a state machine.
	/// </summary>
	public abstract class State {
		/// <summary>
		/// Called by the state machine when the object is entered as a state.
		/// </summary>
		public abstract void Enter();
		
		/// <summary>
		/// Called by the state machine when the object becomes the current state again
		/// after a state it was suspended for has finished.
		/// </summary>
		public abstract void Resume();
		
		private Action<State, State> finished;
		
		/// <summary>
		/// Raised when the state has finished; the second argument is the state to move to.
		/// </summary>
		internal event Action<State, State> Finished { 
			add {
				Action<State, State> def, f;

				// The compare-and-swap loop retries until no other thread replaced the delegate
				// between the read and the write, so concurrent adds and removes are never lost.
				do {
					def = finished;
					f = (Action<State, State>)Delegate.Combine(def, value);
				} while (def != Interlocked.CompareExchange(ref finished, f, def));
			}
			remove {
				Action<State, State> def, f;
				
				do {
					def = finished;
					f = (Action<State, State>)Delegate.Remove(def, value);
				} while (def != Interlocked.CompareExchange(ref finished, f, def));
			}
		}
		
		/// <summary>
		/// Raises <see cref="Finished"/>.
		/// </summary>
		/// <param name="next">The state to move to.</param>
		protected void RaiseFinished(State next) {
			// The delegate field is read once in this call, so a handler removed during raising
			// does not cause a null call.
			EventUtil.SafeInvoke(finished, this, next);
		}
		
		private Action<State, State> suspended;
		
		/// <summary>
		/// Raised when the state is suspended in favour of the state passed as the second argument.
		/// </summary>
		internal event Action<State, State> Suspended { 
			add {
				Action<State, State> def, f;

				do {
					def = suspended;
					f = (Action<State, State>)Delegate.Combine(def, value);
				} while (def != Interlocked.CompareExchange(ref suspended, f, def));
			}
			remove {
				Action<State, State> def, f;
				
				do {
					def = suspended;
					f = (Action<State, State>)Delegate.Remove(def, value);
				} while (def != Interlocked.CompareExchange(ref suspended, f, def));
			}
		}
		
		/// <summary>
		/// Raises <see cref="Suspended"/>.
		/// </summary>
		/// <param name="next">The state to enter while this one is suspended.</param>
		protected void RaiseSuspended(State next) {
			EventUtil.SafeInvoke(suspended, this, next);
		}
	}

	/// <summary>
	/// Items returns the list itself, so entries added later show up through any sequence already
	/// obtained.
	/// </summary>
	public class EntryList : IItemContainer {
		private readonly IList<IItemInfo> items = new List<IItemInfo>();

		public IEnumerable<IItemInfo> Items {
			get {
				return items;
			}
		}

		public void Add(IItemInfo item) {
			items.Add(item);
		}
	}

	public class EntryInfo : IItemInfo {
		private readonly ItemKind kind;
		private readonly string name;
		private readonly string description;
		private readonly string path;

		public EntryInfo(ItemKind kind, string name, string description, string path) {
			this.kind = kind;
			this.name = name;
			this.description = description;
			this.path = path;
		}

		public ItemKind Kind {
			get {
				return kind;
			}
		}

		public string Name {
			get {
				return name;
			}
		}
		
		public string Description {
			get {
				return description;
			}
		}

		public string Path {
			get {
				return path;
			}
		}
	}

	public abstract class TransitionBase : ILinkable {
		protected TransitionBase(bool isActive, bool isVisible, string label) {
			this.isActive = isActive;
			this.isVisible = isVisible;
			this.label = label;
		}
		
		private readonly bool isActive;

		public bool IsActive {
			get {
				return isActive;
			}
		}

		private readonly bool isVisible;

		public bool IsVisible {
			get {
				return isVisible;
			}
		}
		
		private readonly string label;

		public string Label {
			get {
				return label;
			}
		}

		public abstract void Activate();
		public abstract void Deactivate();
		public abstract ILinkable Link(ILinkable target);
		public abstract Object Snapshot();
	}

	/// <summary>
	/// Encapsulates a single value.
	/// </summary>
	internal class ValueHolder<T> {
		/// <summary>
		/// Creates a new ValueHolder instance, encapsulating the given object.
		/// </summary>
		/// <param name="value">The object to encapsulate.</param>
		public ValueHolder(T value) {
			this.value = value;
		}

		readonly T value;
		
		/// <summary>
		/// Returns the encapsulated value.
		/// </summary>
		/// <returns>The encapsulated value.</returns>
		public T GetValue() {
			return value;
		}
	}
}
