/*
 * Creates one ConnectorVisual for each entry of a panel model. All of them share the
 * dragged-selection holder and the barrier source given to the constructor. Each visual gets its
 * own SourceProjection built from the model's layout and the shared projection plane, and the
 * visual disposes that projection itself.
 */
namespace Licensing
{
	using System.ComponentModel.Composition;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	class DraggedSelectionVisuFactory : ISessionFactory2
	{
		private readonly IValueHolder3 draggingSelection;
		private readonly IEventSource barriers;
		private readonly IPositionable projectionPlane;

		public DraggedSelectionVisuFactory(
			IValueHolder3 draggingSelection,
			IEventSource barriers,
			IPositionable projectionPlane)
		{
			if (draggingSelection == null)
			{
				throw new ArgumentNullException(nameof(draggingSelection));
			}
			this.draggingSelection = draggingSelection;
			this.barriers = barriers;
			this.projectionPlane = projectionPlane;
		}

		public IEnumerable<IDocumentSession> CreateConnectorVisuals(
			IPanelModel model,
			Paths.LayoutEngine local,
			int layer)
		{
			// Select is lazy: visuals are only built when the result is enumerated, and each
			// enumeration builds new ones, each subscribing again to the selection.
			return model.Entries.Select(
				connector => this.CreateConnectorVisual(
					connector,
					model.Layout,
					local,
					layer));
		}

		private IDocumentSession CreateConnectorVisual(
			IFrameEntry connector,
			Paths.IScene zone,
			Paths.LayoutEngine local,
			int layer)
		{
			var projection = new SourceProjection(zone, this.projectionPlane);
			return new ConnectorVisual(
				connector,
				this.draggingSelection,
				projection,
				local,
				this.barriers,
				layer);
		}
	}
}
