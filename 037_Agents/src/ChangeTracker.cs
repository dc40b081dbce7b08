/*
 * Tracks a tree of observable objects and batches their add, remove and property-change events
 * into atomic changes. ApplyChange or ApplyChanges takes the lock, opens the per-change
 * collections, activates each change, then the additional changes. The events these raise reach
 * handlers that register or unregister objects by reference count and record what each type's
 * subscribers want. Dispatch turns the records into queued callbacks, which run only after the
 * lock is released. Cloning holds the lock across LockForCloneImpl and UnlockAfterCloneImpl, and
 * rebuilds the tracked set and counts against the clone map.
 */
namespace Agents {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Shared;
	using Shared.Annotations;
	using System.ComponentModel;
	
	[PublicAPI]
	public sealed class ChangeTracker : LockedCloneable {
		/// <summary>
		/// Filled only during dispatch, under the lock; drained by ProcessPendingCallbacks after
		/// the lock is released, so subscriber code never runs while the lock is held.
		/// </summary>
		private readonly Queue<IPendingCallback> pendingCallbacks = new Queue<IPendingCallback>();
		/// <summary>
		/// Zero outside a change and one inside; the child event handlers reject events whenever it
		/// is not exactly one.
		/// </summary>
		private int atomicDepth = 0;
		/// <summary>
		/// Subscriber maps are keyed by type and hold weak references to ValueHolder objects. Keys
		/// are never removed, which is what lets dispatch index them directly.
		/// </summary>
		private readonly Dictionary<Type, HashSet<WeakReference>> typeChangedSubscribers = new Dictionary<Type, HashSet<WeakReference>>();
		private readonly Dictionary<Type, HashSet<WeakReference>> objectChangedSubscribers = new Dictionary<Type, HashSet<WeakReference>>();
		private readonly Dictionary<Type, HashSet<WeakReference>> propertyChangedSubscribers = new Dictionary<Type, HashSet<WeakReference>>();
		private readonly Dictionary<Type, HashSet<WeakReference>> objectAddedSubscribers = new Dictionary<Type, HashSet<WeakReference>>();
		private readonly Dictionary<Type, HashSet<WeakReference>> objectRemovedSubscribers = new Dictionary<Type, HashSet<WeakReference>>();
		/// <summary>
		/// Activated after the caller's changes in every ApplyChange(s), inside the same collection
		/// window, so their events merge into one dispatch.
		/// </summary>
		private IList<ILinkable> additionalChanges = new List<ILinkable>();
		/// <summary>
		/// Each registered object appears under every type its GetChildTypes returns; a type whose
		/// set becomes empty is removed.
		/// </summary>
		private readonly Dictionary<Type, HashSet<INodeObservable>> objectsByType = new Dictionary<Type, HashSet<INodeObservable>>();
		/// <summary>
		/// Counts how many times an object has been registered, for example through two parents;
		/// only the first registration and the last unregistration have effects.
		/// </summary>
		private readonly Dictionary<INodeObservable, int> referenceCounts = new Dictionary<INodeObservable, int>();
		/// <summary>
		/// The top node; objects passed to NotifyAdded become its children, and its child events
		/// drive registration.
		/// </summary>
		private readonly ChangeTracker2 root = new ChangeTracker2();
		
		public ChangeTracker() {
			root.ChildAdded += this.OnChildAdded;
			root.ChildRemoved += this.OnChildRemoved;
		}
		/// <summary>
		/// Used only by GetEmptyClone; it leaves the root unhooked so FillEmptyClone can fill the
		/// root first.
		/// </summary>
		private ChangeTracker(bool uninitialized) {
		}
		
		public IList<ILinkable> AdditionalChanges {
			set {
				lock (this.InstanceLock) {
					this.additionalChanges = value;
				}
			}
		}
		
		/// <summary>
		/// Exposes the instance monitor directly; each call must be matched by ExitLock on the same
		/// thread, as Monitor requires.
		/// </summary>
		public void EnterLock() {
			System.Threading.Monitor.Enter(this.InstanceLock);
		}
		/// <summary>
		/// Returns the live internal set when the type is known and a fresh empty set otherwise; it
		/// takes no lock itself.
		/// </summary>
		internal HashSet<INodeObservable> GetObjectsOfType(Type type) {
			if (this.objectsByType.ContainsKey(type)) {
				return this.objectsByType[type];
			} else {
				return new HashSet<INodeObservable>();
			}
		}
		public void ExitLock() {
			System.Threading.Monitor.Exit(this.InstanceLock);
		}
		public void NotifyAdded(IEnumerable<INodeObservable> items) {
			// Activating the subscription makes the root raise ChildAdded, which reaches
			// OnChildAdded while atomicDepth is one, so the items are registered inside this
			// change.
			this.ApplyChanges(new List<ILinkable> { this.root.CreateAddSubscription(items) });
		}
		public void NotifyAdded(INodeObservable item) {
			this.ApplyChanges(new List<ILinkable> { this.root.CreateAddSubscription(new List<INodeObservable>{ item }) });
		}
		public IList<INodeObservable> GetTrackedObjects() {
			// Copies only the root's direct children, not every registered descendant.
			return new List<INodeObservable>(this.root.GetChildren());
		}
		public void NotifyRemoved(IEnumerable<INodeObservable> items) {
			this.ApplyChanges(new List<ILinkable> { this.root.CreateRemoveSubscription(items) });
		}
		public void NotifyRemoved(INodeObservable item) {
			this.ApplyChanges(new List<ILinkable> { this.root.CreateRemoveSubscription(new List<INodeObservable> { item }) });
		}
		
		/// <summary>
		/// These five collections are non-null only between StartCollectingEvents and the end of
		/// dispatch or cleanup.
		/// </summary>
		private Dictionary<Type, HashSet<Object>> changedObjects;
		private HashSet<Type> changedTypes;
		private Dictionary<Type, HashSet<Tuple<Object, PropertyChangedEventArgs>>> propertyChanges;
		private Dictionary<Type, HashSet<Object>> addedObjects;
		private Dictionary<Type, HashSet<Object>> removedObjects;
		
		/// <summary>
		/// Any collection still set means a previous change did not finish cleanup, so starting
		/// again is refused.
		/// </summary>
		private void StartCollectingEvents() {
			if (this.changedObjects != null) {
				throw new Exception("Collect events started twice! (object)");
			}
			if (this.changedTypes != null) {
				throw new Exception("Collect events started twice! (type)");
			}
			if (this.propertyChanges != null) {
				throw new Exception("Collect events started twice! (property)");
			}
			if (this.addedObjects != null) {
				throw new Exception("Collect events started twice! (object added)");
			}
			if (this.removedObjects != null) {
				throw new Exception("Collect events started twice! (object removed)");
			}
			this.changedObjects = new Dictionary<Type, HashSet<Object>>();
			this.changedTypes = new HashSet<Type>();
			this.propertyChanges = new Dictionary<Type, HashSet<Tuple<Object, PropertyChangedEventArgs>>>();
			this.addedObjects = new Dictionary<Type, HashSet<Object>>();
			this.removedObjects = new Dictionary<Type, HashSet<Object>>();
		}
		private void ClearCollectedEvents() {
			this.changedTypes = null;
			this.changedObjects = null;
			this.propertyChanges = null;
			this.addedObjects = null;
			this.removedObjects = null;
		}
		/// <summary>
		/// Live holders get their value passed to the action; dead weak references are gathered and
		/// removed after the loop, because a HashSet cannot be changed while it is being
		/// enumerated.
		/// </summary>
		private void InvokeSubscribers<T>(HashSet<WeakReference> subscribers, Action<T> action) {
			List<WeakReference> list = null;
			foreach (var r in subscribers) {
				var tg = r.Target;
				if (tg != null) {
					action.Invoke(((ValueHolder<T>)tg).GetValue());
				} else {
					if (list == null) {
						list = new List<WeakReference>();
					}
					list.Add(r);
				}
			}
			if (list != null) {
				subscribers.ExceptWith(list);
			}
		}
		/// <summary>
		/// Each action only enqueues a callback, so no handler runs here. Every key looked up was
		/// recorded only when that subscriber map already had the key, so the indexing cannot miss.
		/// </summary>
		private void DispatchCollectedEvents() {
			foreach (var type in this.changedTypes) {
				this.InvokeSubscribers<Callback>(this.typeChangedSubscribers[type], EnqueueCallback);
			}
			foreach (var type in this.changedObjects) {
				// The callback receives the collected set itself, not a copy; nulling the field
				// afterwards does not affect it.
				this.InvokeSubscribers<CollectionChangedHandler<Object>>(this.objectChangedSubscribers[type.Key], i => { this.pendingCallbacks.Enqueue(new CollectionCallback(i, type.Value)); });
			}
			foreach (var type in this.propertyChanges) {
				this.InvokeSubscribers<PropertyChangedTupleHandler<Object>>(this.propertyChangedSubscribers[type.Key], i => { this.pendingCallbacks.Enqueue(new PropertyChangeCallback(i, type.Value)); });
			}
			foreach (var type in this.addedObjects) {
				// An object both added and removed in the same change cancels out. If X is in
				// added[T] and removed[T], it is dropped from both, and subscribers are still
				// invoked, with sets that no longer hold it.
				if (this.removedObjects.ContainsKey(type.Key)) {
					foreach (var itemInb in type.Value.Intersect(this.removedObjects[type.Key]).ToList()) {
						type.Value.Remove(itemInb);
						this.removedObjects[type.Key].Remove(itemInb);
					}
				}
				this.InvokeSubscribers<CollectionChangedHandler<Object>>(this.objectAddedSubscribers[type.Key], i => { this.pendingCallbacks.Enqueue(new CollectionCallback(i, type.Value)); });
			}
			// Runs after the cancellation above, so removal subscribers never see an object that
			// was also added in this change.
			foreach (var type in this.removedObjects) {
				this.InvokeSubscribers<CollectionChangedHandler<Object>>(this.objectRemovedSubscribers[type.Key], i => { this.pendingCallbacks.Enqueue(new CollectionCallback(i, type.Value)); });
			}
			// Clearing these fields lets the next StartCollectingEvents succeed; if dispatch
			// throws, the finally of the running change clears them instead.
			this.changedTypes = null;
			this.changedObjects = null;
			this.propertyChanges = null;
			this.addedObjects = null;
			this.removedObjects = null;
		}
		/// <summary>
		/// With a count of 2 after registration through two parents, the first removal only
		/// decrements. On a first registration, the object is indexed and recorded as added for
		/// each child type, its events are hooked and its children are registered recursively.
		/// </summary>
		private void Register(IEnumerable<INodeObservable> items) {
			foreach (var item in items) {
				if (this.referenceCounts.ContainsKey(item)) {
					this.referenceCounts[item] += 1;
				} else {
					foreach (var type in item.GetChildTypes()) {
						if (!this.objectsByType.ContainsKey(type)) {
							objectsByType.Add(type, new HashSet<INodeObservable>());
						}
						objectsByType[type].Add(item);
						RecordAdded(type, item);
					}
					referenceCounts[item] = 1;
					item.ChildAdded += this.OnChildAdded;
					item.ChildRemoved += this.OnChildRemoved;
					item.ChildPropertyChanged += this.OnChildPropertyChanged;
					this.Register(item.GetChildren());
				}
			}
		}
		/// <summary>
		/// Records only when someone subscribed to additions of this type; the set keeps each
		/// object once per change.
		/// </summary>
		private void RecordAdded(Type type, INodeObservable item) {
			if (this.objectAddedSubscribers.ContainsKey(type)) {
				if (!this.addedObjects.ContainsKey(type)) {
					this.addedObjects[type] = new HashSet<object>();
				}
				if (!this.addedObjects[type].Contains(item)) {
					this.addedObjects[type].Add(item);
				}
			}
		}
		private void RecordRemoved(Type type, INodeObservable item) {
			if (this.objectRemovedSubscribers.ContainsKey(type)) {
				if (!this.removedObjects.ContainsKey(type)) {
					this.removedObjects[type] = new HashSet<object>();
				}
				if (!this.removedObjects[type].Contains(item)) {
					this.removedObjects[type].Add(item);
				}
			}
		}
		/// <summary>
		/// Type subscribers get one flag per type, object subscribers one entry per object, and
		/// property subscribers one tuple per object and args pair.
		/// </summary>
		private void RecordPropertyChanged(Type type, INodeObservable item, PropertyChangedEventArgs args) {
			if (this.typeChangedSubscribers.ContainsKey(type) && !this.changedTypes.Contains(type)) {
				this.changedTypes.Add(type);
			}
			if (this.objectChangedSubscribers.ContainsKey(type)) {
				if (!this.changedObjects.ContainsKey(type)) {
					this.changedObjects[type] = new HashSet<Object>();
				}
				if (!this.changedObjects[type].Contains(item)) {
					this.changedObjects[type].Add(item);
				}
			}
			if (this.propertyChangedSubscribers.ContainsKey(type)) {
				if (!this.propertyChanges.ContainsKey(type)) {
					this.propertyChanges[type] = new HashSet<Tuple<Object, PropertyChangedEventArgs>>();
				}
				this.propertyChanges[type].Add(new Tuple<Object, PropertyChangedEventArgs>(item, args));
			}
		}
		/// <summary>
		/// A property change raised outside a running change has no collection to go into, so it is
		/// rejected.
		/// </summary>
		private void OnChildPropertyChanged(Type type, INodeObservable item, PropertyChangedEventArgs args) {
			lock (this.InstanceLock) {
				if (this.atomicDepth != 1) {
					throw new Exception("changed event raised when not in 'atomic command'");
				}
				this.RecordPropertyChanged(type, item, args);
			}
		}
		private void OnChildRemoved(INodeObservable sender, IEnumerable<INodeObservable> items) {
			lock (this.InstanceLock) {
				if (this.atomicDepth != 1) {
					throw new Exception("changed event raised when not in 'atomic command'");
				}
				this.Unregister(items);
			}
		}
		private void OnChildAdded(INodeObservable sender, IEnumerable<INodeObservable> items) {
			lock (this.InstanceLock) {
				if (this.atomicDepth != 1) {
					throw new Exception("changed event raised when not in 'atomic command'");
				}
				this.Register(items);
			}
		}
		/// <summary>
		/// At count one, the children are unregistered first, then the removal is recorded per type
		/// and the handlers are unhooked; otherwise the count is only decremented. An unknown
		/// object throws.
		/// </summary>
		private void Unregister(IEnumerable<INodeObservable> items) {
			foreach (var item in items) {
				if (!this.referenceCounts.ContainsKey(item)) {
					throw new Exception("Tried to remove object that is not properly registered! (reference count)");
				}
				if (this.referenceCounts[item] == 1) {
					this.Unregister(item.GetChildren());
					referenceCounts.Remove(item);
					foreach (var type in item.GetChildTypes()) {
						this.RecordRemoved(type, item);
						objectsByType[type].Remove(item);
						if (objectsByType[type].Count == 0) {
							objectsByType.Remove(type);
						}
					}
					item.ChildAdded -= this.OnChildAdded;
					item.ChildRemoved -= this.OnChildRemoved;
					item.ChildPropertyChanged -= this.OnChildPropertyChanged;
				} else {
					this.referenceCounts[item]--;
				}
			}
		}
		/// <summary>
		/// The tracker keeps only a weak reference, so the caller must keep the holder alive for
		/// the subscription to last.
		/// </summary>
		internal void SubscribeToObjectChanges(Type type, ValueHolder<Callback> subscriber) {
			lock (this.InstanceLock) {
				if (!this.typeChangedSubscribers.ContainsKey(type)) {
					this.typeChangedSubscribers[type] = new HashSet<WeakReference>();
				}
				this.typeChangedSubscribers[type].Add(new WeakReference(subscriber));
			}
		}
		internal void SubscribeToObjectChanges(Type type, ValueHolder<CollectionChangedHandler<Object>> subscriber) {
			lock (this.InstanceLock) {
				if (!this.objectChangedSubscribers.ContainsKey(type)) {
					this.objectChangedSubscribers[type] = new HashSet<WeakReference>();
				}
				this.objectChangedSubscribers[type].Add(new WeakReference(subscriber));
			}
		}
		internal void SubscribeToObjectAdditions(Type type, ValueHolder<CollectionChangedHandler<Object>> subscriber) {
			lock (this.InstanceLock) {
				if (!this.objectAddedSubscribers.ContainsKey(type)) {
					this.objectAddedSubscribers[type] = new HashSet<WeakReference>();
				}
				this.objectAddedSubscribers[type].Add(new WeakReference(subscriber));
			}
		}
		internal void SubscribeToObjectRemovals(Type type, ValueHolder<CollectionChangedHandler<Object>> subscriber) {
			lock (this.InstanceLock) {
				if (!this.objectRemovedSubscribers.ContainsKey(type)) {
					this.objectRemovedSubscribers[type] = new HashSet<WeakReference>();
				}
				this.objectRemovedSubscribers[type].Add(new WeakReference(subscriber));
			}
		}
		internal void SubscribeToObjectChanges(Type type, ValueHolder<PropertyChangedTupleHandler<Object>> subscriber) {
			lock (this.InstanceLock) {
				if (!this.propertyChangedSubscribers.ContainsKey(type)) {
					this.propertyChangedSubscribers[type] = new HashSet<WeakReference>();
				}
				this.propertyChangedSubscribers[type].Add(new WeakReference(subscriber));
			}
		}
		
		/// <summary>
		/// Built under the lock so the list is bound to this tracker while no change is running.
		/// </summary>
		public ObservableList<T> CreateTrackedSet<T>() where T : class {
			lock (this.InstanceLock) {
				return new ObservableList<T>(this);
			}
		}

		/// <summary>
		/// Deferred work queued during dispatch and run later by ProcessPendingCallbacks.
		/// </summary>
		private interface IPendingCallback {
			void Execute();
		}
		private class ActionCallback : IPendingCallback {
			private readonly Callback callback;
			
			public ActionCallback(Callback callback) {
				this.callback = callback;
			}
			
			public void Execute() {
				callback.Invoke();
			}
		}
		private class CollectionCallback : IPendingCallback {
			private readonly IEnumerable<Object> items;
			private readonly CollectionChangedHandler<Object> handler;

			public CollectionCallback(CollectionChangedHandler<Object> handler, IEnumerable<Object> items) {
				this.handler = handler;
				this.items = items;
			}
			
			public void Execute() {
				handler.Invoke(items);
			}
		}
		private class PropertyChangeCallback : IPendingCallback {
			private readonly IEnumerable<Tuple<Object, PropertyChangedEventArgs>> changes;
			private readonly PropertyChangedTupleHandler<Object> handler;

			public PropertyChangeCallback(PropertyChangedTupleHandler<Object> handler, IEnumerable<Tuple<Object, PropertyChangedEventArgs>> changes) {
				this.handler = handler;
				this.changes = changes;
			}
			
			public void Execute() {
				handler.Invoke(changes);
			}
		}
		private void EnqueueCallback(Callback callback) {
			this.pendingCallbacks.Enqueue(new ActionCallback(callback));
		}
		
		/// <summary>
		/// Monitor is reentrant, so a nested call from Activate on the same thread raises
		/// atomicDepth to two and throws. Its finally sees a depth other than one, keeps the outer
		/// change's collections, decrements and releases its own lock entry.
		/// </summary>
		public void ApplyChange(ILinkable change) {
			try {
				System.Threading.Monitor.Enter(InstanceLock);
				this.atomicDepth++;
				if (this.atomicDepth != 1) {
					throw new Exception("Recursive atomic changes are not allowed!");
				}
				this.StartCollectingEvents();

				change.Activate();
				foreach (var handler in this.additionalChanges) {
					handler.Activate();
				}

				// If anything above throws, the finally still clears the collections, so the next
				// change can start.
				this.DispatchCollectedEvents();
			} finally {
				if (this.atomicDepth == 1) {
					this.ClearCollectedEvents();
				}
				this.atomicDepth--;
				System.Threading.Monitor.Exit(InstanceLock);
			}
			// Runs outside the lock, so a callback may start a new change; callbacks queued by
			// that change are drained by the same loop.
			this.ProcessPendingCallbacks();
		}
		public void ApplyChanges(IList<ILinkable> changes) {
			try {
				System.Threading.Monitor.Enter(InstanceLock);
				this.atomicDepth++;
				if (this.atomicDepth != 1) {
					throw new Exception("Recursive atomic changes are not allowed!");
				}
				this.StartCollectingEvents();

				foreach (var command in changes) {
					command.Activate();
				}

				foreach (var handler in this.additionalChanges) {
					handler.Activate();
				}

				this.DispatchCollectedEvents();
			} finally {
				if (this.atomicDepth == 1) {
					this.ClearCollectedEvents();
				}
				this.atomicDepth--;
				System.Threading.Monitor.Exit(InstanceLock);
			}
			this.ProcessPendingCallbacks();
		}
		/// <summary>
		/// Dequeues one callback under the lock and runs it unlocked, repeating until the queue is
		/// empty.
		/// </summary>
		private void ProcessPendingCallbacks() {
			while (true) {
				IPendingCallback callback;
				lock (this.InstanceLock) {
					if (this.pendingCallbacks.Count == 0) {
						break;
					}
					callback = this.pendingCallbacks.Dequeue();
				}
				callback.Execute();
			}
		}
		
		/// <summary>
		/// Takes the lock and keeps it until UnlockAfterCloneImpl. The pre-check rejects a
		/// non-IExecutable object before any Begin is called, releasing the lock first.
		/// </summary>
		protected override void LockForCloneImpl() {
			System.Threading.Monitor.Enter(this.InstanceLock);
			var invalid = this.objectsByType.Values.SelectMany(s => s).Concat(this.referenceCounts.Keys).FirstOrDefault(i => !(i is IExecutable));
			if (invalid != null) {
				System.Threading.Monitor.Exit(this.InstanceLock);
				throw new Exception("Tried to clone a collection with an object that does not implement the IDeepCloneable interface: " + invalid);
			}
			// Begin is called once for each type set holding an object and again for its count
			// entry; UnlockAfterCloneImpl calls End in the same pattern, so the calls pair up.
			foreach (var set in this.objectsByType.Values) {
				foreach (var item in set) {
					if (!(item is IExecutable)) {
						throw new Exception("Tried to clone a collection with an object that does not implement the IDeepCloneable interface: " + item);
					}
					(item as IExecutable).Begin();
				}
			}
			foreach (var item in this.referenceCounts.Keys) {
				if (!(item is IExecutable)) {
					throw new Exception("Tried to clone a collection with an object that does not implement the IDeepCloneable interface: " + item);
				}
				(item as IExecutable).Begin();
			}
		}
		/// <summary>
		/// Ends the same objects in the same pattern as LockForCloneImpl, then releases the lock it
		/// took.
		/// </summary>
		protected override void UnlockAfterCloneImpl() {
			foreach (var set in this.objectsByType.Values) {
				foreach (var item in set) {
					if (!(item is IExecutable)) {
						throw new Exception("Tried to clone a collection with an object that does not implement the IDeepCloneable interface: " + item);
					}
					(item as IExecutable).End();
				}
			}
			foreach (var item in this.referenceCounts.Keys) {
				if (!(item is IExecutable)) {
					throw new Exception("Tried to clone a collection with an object that does not implement the IDeepCloneable interface: " + item);
				}
				(item as IExecutable).End();
			}
			System.Threading.Monitor.Exit(this.InstanceLock);
		}
		protected override Object GetEmptyClone() {
			return new ChangeTracker(false);
		}
		/// <summary>
		/// Each original is mapped through Execute with the clone map. The type index and the
		/// counts are copied as they stand, and each counted clone is hooked to the cloned tracker.
		/// Subscribers and pending callbacks are not copied.
		/// </summary>
		protected override void FillEmptyClone(Object target, IDictionary<CloneKey, Object> cloneMap) {
			var sci = (ChangeTracker)target;
			// The root takes the cloned children before its events are hooked, so they are not
			// registered twice; their counts are copied below.
			sci.root.CreateAddSubscription(this.root.GetChildren().Select((item) => (INodeObservable)((item as IExecutable).Execute(cloneMap)))).Activate();
			sci.root.ChildAdded += sci.OnChildAdded;
			sci.root.ChildRemoved += sci.OnChildRemoved;
			foreach (var set in this.objectsByType) {
				sci.objectsByType[set.Key] = new HashSet<INodeObservable>(set.Value.Select((item) => (INodeObservable)((item as IExecutable).Execute(cloneMap))));
			}
			foreach (var kvp in this.referenceCounts) {
				var nitem = (INodeObservable)((kvp.Key as IExecutable).Execute(cloneMap));
				sci.referenceCounts[nitem] = kvp.Value;
				nitem.ChildAdded += sci.OnChildAdded;
				nitem.ChildRemoved += sci.OnChildRemoved;
				nitem.ChildPropertyChanged += sci.OnChildPropertyChanged;
			}
		}
	}
}
