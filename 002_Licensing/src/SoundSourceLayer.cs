using System;
using System.Collections.Generic;
using System.Threading;
using s4dtd;
using Geometry;

namespace Licensing
{
	/// <summary>
	/// source in user edit mode.
	/// </summary>
	internal class SoundSourceLayer : ISession2, IGridNode, IDisposable
	{
		/// <summary>
		/// sound source
		/// </summary>
		private readonly IPanelModel source;

		/// <summary>
		/// child elements in user edit mode
		/// </summary>
		private readonly IRenderTarget childEdit;

		/// <summary>
		/// child element discrete rotate handle
		/// </summary>
		private readonly ILayerFactory discreteHandleFactory;

		/// <summary>
		/// child element continuously rotate handle
		/// </summary>
		private readonly ILayerBuilder continuousHandleFactory;

		/// <summary>
		/// child edit handles for regular elements
		/// </summary>
		private readonly Dictionary<IFrameEntry, DisposableResource> elementHandles = new Dictionary<IFrameEntry, DisposableResource>();

		/// <summary>
		/// source rotate handle
		/// </summary>
		private readonly Dictionary<IPlacement, DisposableResource> sourceHandles = new Dictionary<IPlacement, DisposableResource>();

		/// <summary>
		/// source spin handle
		/// </summary>
		private readonly DisposableResource spinHandle;

		/// <summary>
		/// tilted plane manipulator
		/// </summary>
		private readonly IProjectionModel projection;

		/// <summary>
		/// system model transformation
		/// </summary>
		private s4co.ObjectId pose;

		/// <summary>
		/// layer index
		/// </summary>
		private int index;

		/// <summary>
		/// visibility
		/// </summary>
		private bool isActive;

		/// <summary>
		/// handles
		/// </summary>
		private ICollection<ICellBehavior> children;

		/// <summary>
		/// model
		/// </summary>
		private LayoutEngine model;

		/// <summary>
		/// user-mode symbol primitives
		/// </summary>
		private ICollection<IGridNode> layers;

		/// <summary>
		/// <see cref="IGridNode.Changed" />
		/// </summary>
		private Action<IGridNode> showing;

		/// <summary>
		/// <see cref="IGridNode.ToolsChanged" />
		/// </summary>
		private Action<IGridNode> shown;

		/// <summary>
		/// <see cref="IGridNode.EnabledChanged" />
		/// </summary>
		private Action<IGridNode> hiding;

		/// <summary>
		/// <see cref="IGridNode.LevelChanged" />
		/// </summary>
		private Action<IGridNode> hidden;

		/// <summary>
		/// <see cref="IGridNode.Updated" />
		/// </summary>
		private Action<IGridNode> updating;

		/// <summary>
		/// <see cref="IGridNode.ChildrenAdded" />
		/// </summary>
		private Action<IGridNode, ICollection<IGridNode>> childAdding;

		/// <summary>
		/// <see cref="IGridNode.ChildrenRemoved" />
		/// </summary>
		private Action<IGridNode, ICollection<IGridNode>> childAdded;

		/// <summary>
		/// initializes a new instance of the <see cref="SoundSourceLayer" /> class.
		/// </summary>
		/// <param name="soundSource">
		/// sound source
		/// </param>
		/// <param name="layerInfo">
		/// layer info
		/// </param>
		/// <param name="childEditFactory">
		/// child edit factory
		/// </param>
		/// <param name="rotateElementDiscreteHandleFactory">
		/// rotate element discrete handle factory
		/// </param>
		/// <param name="rotateElementContinuouslyHandleFactory">
		/// rotate element continuously handle factory
		/// </param>
		/// <param name="soundSourceRotateConnectorFactory">
		/// sound source rotate connector factory
		/// </param>
		/// <param name="tiltedPlaneFactory">
		/// tilted plane factory
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="soundSource" />, <paramref name="layerInfo" /> <paramref name="childEditFactory" />,
		/// <paramref name="rotateElementDiscreteHandleFactory" />, <paramref name="rotateElementContinuouslyHandleFactory" />,
		/// <paramref name="soundSourceRotateConnectorFactory" /> or <paramref name="tiltedPlaneFactory" /> is a
		/// <see langword="null" />
		/// reference.
		/// </exception>
		public SoundSourceLayer(IPanelModel soundSource, IIntMap layerInfo, IRenderTargetFactory childEditFactory, ILayerFactory rotateElementDiscreteHandleFactory, ILayerBuilder rotateElementContinuouslyHandleFactory, ITargetFinder soundSourceRotateConnectorFactory, IPartBuilder tiltedPlaneFactory)
		{
			if (soundSource == null)
			{
				throw new ArgumentNullException("soundSource");
			}
			if (layerInfo == null)
			{
				throw new ArgumentNullException("layerInfo");
			}
			if (childEditFactory == null)
			{
				throw new ArgumentNullException("childEditFactory");
			}
			if (rotateElementDiscreteHandleFactory == null)
			{
				throw new ArgumentNullException("rotateElementDiscreteHandleFactory");
			}
			if (rotateElementContinuouslyHandleFactory == null)
			{
				throw new ArgumentNullException("rotateElementContinuouslyHandleFactory");
			}
			if (soundSourceRotateConnectorFactory == null)
			{
				throw new ArgumentNullException("soundSourceRotateConnectorFactory");
			}
			if (tiltedPlaneFactory == null)
			{
				throw new ArgumentNullException("tiltedPlaneFactory");
			}
			// The tilted plane manipulator is built before any handle, since every handle created
			// below, including those from AddChildren, receives it.
			projection = tiltedPlaneFactory.CreateProjectionModel(soundSource.Layout);
			source = soundSource;
			// The child edit layer gets the same layer index as this layer, so its handles draw at
			// the same depth.
			childEdit = childEditFactory.CreateItem(soundSource.Layout, layerInfo.Dimension10);
			discreteHandleFactory = rotateElementDiscreteHandleFactory;
			continuousHandleFactory = rotateElementContinuouslyHandleFactory;
			Id = new s4co.ObjectId();
			Level = layerInfo.Dimension10;
			IsEnabled = true;
			// Children holds only the child edit layer; AddChildren reads the first entry's Layout,
			// so this must be set before AddChildren runs.
			Children = new IGridNode[1] { childEdit };
			Layout = new LayoutEngine();
			Tools = new List<ICellBehavior>();
			// Handles for entries and groups present now are built before subscribing, so later
			// events add only new items; an item reported again throws from Dictionary.Add.
			AddChildren(source.Entries);
			AddChildren(source.Groups);
			// Both overloads share the AddChildren and RemoveChildren names; the compiler picks
			// the one that matches each event's element type.
			source.EntriesAdded += AddChildren;
			source.EntriesRemoved += RemoveChildren;
			source.GroupsAdded += AddChildren;
			source.GroupsRemoved += RemoveChildren;
			// Without a focus no spin handle is built and spinHandle stays null, which Dispose
			// checks for.
			if (source.Focus == null)
			{
				return;
			}
			// The source itself gets a continuous rotate handle, but it is kept outside
			// sourceHandles, so group removal never touches it.
			IPlacement soundSourceRotateConnectable = soundSourceRotateConnectorFactory.FindTarget(soundSource);
			spinHandle = continuousHandleFactory.CreateBehavior(soundSourceRotateConnectable, childEdit.Layout, projection);
			childEdit.OnTargetAdded(spinHandle);
		}

		/// <summary>
		/// <see cref="IGridNode.Id" />
		/// </summary>
		public s4co.ObjectId Id
		{
			get
			{
				return pose;
			}
			private set
			{
				pose = value;
			}
		}

		/// <summary>
		/// <see cref="IGridNode.Level" />
		/// </summary>
		public int Level
		{
			get
			{
				return index;
			}
			private set
			{
				index = value;
			}
		}

		/// <summary>
		/// <see cref="IGridNode.IsEnabled" />
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return isActive;
			}
			private set
			{
				isActive = value;
			}
		}

		/// <summary>
		/// <see cref="IGridNode.Tools" />
		/// </summary>
		public ICollection<ICellBehavior> Tools
		{
			get
			{
				return children;
			}
			private set
			{
				children = value;
			}
		}

		/// <summary>
		/// <see cref="IGridNode.Layout" />
		/// </summary>
		public LayoutEngine Layout
		{
			get
			{
				return model;
			}
			private set
			{
				model = value;
			}
		}

		/// <summary>
		/// <see cref="IGridNode.Children" />
		/// </summary>
		public ICollection<IGridNode> Children
		{
			get
			{
				return layers;
			}
			private set
			{
				layers = value;
			}
		}

		/// <summary>
		/// <see cref="IGridNode.Changed" />
		/// </summary>
		public event Action<IGridNode> Changed
		{
			add
			{
				Action<IGridNode> action = showing;
				Action<IGridNode> action2;
				do
				{
					action2 = action;
					Action<IGridNode> value2 = (Action<IGridNode>)Delegate.Combine(action2, value);
					// Lock-free subscription: retry until no other thread replaced the delegate
					// between the read and the swap.
					action = Interlocked.CompareExchange(ref showing, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action<IGridNode> action = showing;
				Action<IGridNode> action2;
				do
				{
					action2 = action;
					Action<IGridNode> value2 = (Action<IGridNode>)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref showing, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		/// <summary>
		/// <see cref="IGridNode.ToolsChanged" />
		/// </summary>
		public event Action<IGridNode> ToolsChanged
		{
			add
			{
				Action<IGridNode> action = shown;
				Action<IGridNode> action2;
				do
				{
					action2 = action;
					Action<IGridNode> value2 = (Action<IGridNode>)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref shown, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action<IGridNode> action = shown;
				Action<IGridNode> action2;
				do
				{
					action2 = action;
					Action<IGridNode> value2 = (Action<IGridNode>)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref shown, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		/// <summary>
		/// <see cref="IGridNode.EnabledChanged" />
		/// </summary>
		public event Action<IGridNode> EnabledChanged
		{
			add
			{
				Action<IGridNode> action = hiding;
				Action<IGridNode> action2;
				do
				{
					action2 = action;
					Action<IGridNode> value2 = (Action<IGridNode>)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref hiding, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action<IGridNode> action = hiding;
				Action<IGridNode> action2;
				do
				{
					action2 = action;
					Action<IGridNode> value2 = (Action<IGridNode>)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref hiding, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		/// <summary>
		/// <see cref="IGridNode.LevelChanged" />
		/// </summary>
		public event Action<IGridNode> LevelChanged
		{
			add
			{
				Action<IGridNode> action = hidden;
				Action<IGridNode> action2;
				do
				{
					action2 = action;
					Action<IGridNode> value2 = (Action<IGridNode>)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref hidden, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action<IGridNode> action = hidden;
				Action<IGridNode> action2;
				do
				{
					action2 = action;
					Action<IGridNode> value2 = (Action<IGridNode>)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref hidden, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		/// <summary>
		/// <see cref="IGridNode.Updated" />
		/// </summary>
		public event Action<IGridNode> Updated
		{
			add
			{
				Action<IGridNode> action = updating;
				Action<IGridNode> action2;
				do
				{
					action2 = action;
					Action<IGridNode> value2 = (Action<IGridNode>)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref updating, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action<IGridNode> action = updating;
				Action<IGridNode> action2;
				do
				{
					action2 = action;
					Action<IGridNode> value2 = (Action<IGridNode>)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref updating, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		/// <summary>
		/// <see cref="IGridNode.ChildrenAdded" />
		/// </summary>
		public event Action<IGridNode, ICollection<IGridNode>> ChildrenAdded
		{
			add
			{
				Action<IGridNode, ICollection<IGridNode>> action = childAdding;
				Action<IGridNode, ICollection<IGridNode>> action2;
				do
				{
					action2 = action;
					Action<IGridNode, ICollection<IGridNode>> value2 = (Action<IGridNode, ICollection<IGridNode>>)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref childAdding, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action<IGridNode, ICollection<IGridNode>> action = childAdding;
				Action<IGridNode, ICollection<IGridNode>> action2;
				do
				{
					action2 = action;
					Action<IGridNode, ICollection<IGridNode>> value2 = (Action<IGridNode, ICollection<IGridNode>>)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref childAdding, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		/// <summary>
		/// <see cref="IGridNode.ChildrenRemoved" />
		/// </summary>
		public event Action<IGridNode, ICollection<IGridNode>> ChildrenRemoved
		{
			add
			{
				Action<IGridNode, ICollection<IGridNode>> action = childAdded;
				Action<IGridNode, ICollection<IGridNode>> action2;
				do
				{
					action2 = action;
					Action<IGridNode, ICollection<IGridNode>> value2 = (Action<IGridNode, ICollection<IGridNode>>)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref childAdded, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action<IGridNode, ICollection<IGridNode>> action = childAdded;
				Action<IGridNode, ICollection<IGridNode>> action2;
				do
				{
					action2 = action;
					Action<IGridNode, ICollection<IGridNode>> value2 = (Action<IGridNode, ICollection<IGridNode>>)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref childAdded, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		/// <summary>
		/// <see cref="IDisposable.Dispose" />
		/// </summary>
		public void Dispose()
		{
			// Unsubscribe first so a late add or remove event cannot create or look up handles
			// while they are being disposed.
			source.EntriesAdded -= AddChildren;
			source.EntriesRemoved -= RemoveChildren;
			source.GroupsAdded -= AddChildren;
			source.GroupsRemoved -= RemoveChildren;
			((IDisposable)childEdit).Dispose();
			foreach (DisposableResource value in elementHandles.Values)
			{
				((IDisposable)value).Dispose();
			}
			foreach (DisposableResource value2 in sourceHandles.Values)
			{
				((IDisposable)value2).Dispose();
			}
			if (spinHandle != null)
			{
				((IDisposable)spinHandle).Dispose();
			}
			// The projection goes last because every handle disposed above was built with it.
			projection.Dispose();
		}

		/// <summary>
		/// manufactures element-related child edit objects.
		/// </summary>
		/// <param name="elements">
		/// elements
		/// </param>
		private void AddChildren(IEnumerable<IFrameEntry> elements)
		{
			foreach (IFrameEntry element in elements)
			{
				// Each element gets a discrete rotate handle in the child edit layer's model; one
				// handle per element, so a duplicate element throws ArgumentException.
				DisposableResource handle = discreteHandleFactory.CreateBehavior(element, System.Linq.Enumerable.First(Children).Layout, projection);
				childEdit.OnTargetAdded(handle);
				elementHandles.Add(element, handle);
			}
		}

		/// <summary>
		/// manufactures source-related child edit objects.
		/// </summary>
		/// <param name="sources">
		/// sources
		/// </param>
		private void AddChildren(IEnumerable<IPlacement> sources)
		{
			foreach (IPlacement placement in sources)
			{
				// Groups get continuous rotate handles, unlike elements which get discrete ones.
				DisposableResource handle = continuousHandleFactory.CreateBehavior(placement, System.Linq.Enumerable.First(Children).Layout, projection);
				childEdit.OnTargetAdded(handle);
				sourceHandles.Add(placement, handle);
			}
		}

		/// <summary>
		/// handles the removal of elements.
		/// </summary>
		/// <param name="elements">
		/// removed elements
		/// </param>
		private void RemoveChildren(IEnumerable<IFrameEntry> elements)
		{
			foreach (IFrameEntry element in elements)
			{
				// The handle is detached from the layer before disposal; an element with no handle
				// throws KeyNotFoundException.
				childEdit.OnTargetRemoved(elementHandles[element]);
				((IDisposable)elementHandles[element]).Dispose();
				elementHandles.Remove(element);
			}
		}

		/// <summary>
		/// handles the removal of sources.
		/// </summary>
		/// <param name="sources">
		/// removed sources
		/// </param>
		private void RemoveChildren(IEnumerable<IPlacement> sources)
		{
			foreach (IPlacement placement in sources)
			{
				// Same order as for elements: detach, dispose, then forget; an unknown placement
				// throws KeyNotFoundException.
				childEdit.OnTargetRemoved(sourceHandles[placement]);
				((IDisposable)sourceHandles[placement]).Dispose();
				sourceHandles.Remove(placement);
			}
		}
	}
}
