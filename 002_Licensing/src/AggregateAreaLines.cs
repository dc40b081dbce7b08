/*
 * Collects the line samples of every area in an observed series into one flat sequence. A tracker
 * watches the series and calls AddArea or RemoveArea with a handler. AddArea asks the factory for
 * that area's line source, attaches the handler and stores the source by area. RemoveArea detaches
 * the handler and drops the source. When the tracker raises Changed, OnChanged passes it on as
 * this object's Changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;

namespace Licensing
{
	internal class AggregateAreaLines : IStatusReporter
	{
		private readonly IStatusFactory linesFactory;

		private ItemChangeTracker<IEditableItem> tracker;

		public event System.Action Changed
		{
			// The compare-exchange loop retries when another thread replaced the delegate between
			// the read and the swap, so concurrent subscriptions are not lost and no lock is
			// needed.
			add
			{
				System.Action action = this.changed;
				System.Action action2;
				do
				{
					action2 = action;
					System.Action value2 = (System.Action)System.Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref this.changed, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				System.Action action = this.changed;
				System.Action action2;
				do
				{
					action2 = action;
					System.Action value2 = (System.Action)System.Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref this.changed, value2, action2);
				}
				while (action != action2);
			}
		}

		public AggregateAreaLines(IObservableSeries<IEditableItem> audienceAreas, IStatusFactory areaLevelLinePointsFactory)
		{
			AggregateAreaLines.Validate(audienceAreas, areaLevelLinePointsFactory);
			this.linesFactory = areaLevelLinePointsFactory;
			// The tracker is given AddArea and RemoveArea, which both write to linesByArea. That
			// dictionary's field initializer runs before this constructor body, even though the
			// field is declared further down.
			this.tracker = new ItemChangeTracker<IEditableItem>(audienceAreas, new System.Action<IEditableItem, System.Action>(this.AddArea), new System.Action<IEditableItem, System.Action>(this.RemoveArea));
			this.tracker.Changed += this.OnChanged;
		}

		private void RemoveArea(IEditableItem audienceArea, System.Action handler)
		{
			// The indexer throws KeyNotFoundException for an area that was never added.
			this.linesByArea[audienceArea].Changed -= handler;
			this.linesByArea.Remove(audienceArea);
		}

		private void AddArea(IEditableItem audienceArea, System.Action handler)
		{
			IStatusSource2 areaLines = this.linesFactory.CreateLines(audienceArea);
			areaLines.Changed += handler;
			// Dictionary.Add throws ArgumentException if the same area is added twice.
			this.linesByArea.Add(audienceArea, areaLines);
		}

		public IEnumerable<Sample> Lines
		{
			get
			{
				return this.linesByArea.Values.SelectMany((IStatusSource2 areaLines) => areaLines.Lines);
			}
		}

		private static void Validate(IObservableSeries<IEditableItem> audienceAreas, IStatusFactory areaLevelLinePointsFactory)
		{
			bool areasMissing = audienceAreas == null;
			if (areasMissing)
			{
				throw new System.ArgumentNullException("audienceAreas");
			}
			bool factoryMissing = areaLevelLinePointsFactory == null;
			if (factoryMissing)
			{
				throw new System.ArgumentNullException("areaLevelLinePointsFactory");
			}
		}

		private void OnChanged()
		{
			EventRaiser.Raise(this.changed);
		}

		private System.Action changed;

		private readonly Dictionary<IEditableItem, IStatusSource2> linesByArea = new Dictionary<IEditableItem, IStatusSource2>();
	}
}
