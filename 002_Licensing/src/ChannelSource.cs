/*
 * Adapts a line element into a preset source whose tag is the line itself, with the line's end as
 * Primary and its start as Secondary. Either of the line's two change events raises Saved, then
 * Closed, then Opened, in that order.
 */
using System;
using S4.Core;
using Geometry;
namespace Licensing
{
	internal class ChannelSource : IPresetSource, ITaggable
	{
		private readonly LineElement line;
		public ChannelSource( LineElement line )
		{
			this.line = line;
			this.line.Changed2 += OnStageChanged;
			this.line.Changed += OnProjectChanged;
		}
		public Point2D Primary
		{
			get { return new Point2D( line.EndX, line.EndY ); }
		}
		public Point2D Secondary
		{
			get { return new Point2D( line.StartX, line.StartY ); }
		}
		/// <summary>
		/// Returning the line object lets callers match this source to its line by reference.
		/// </summary>
		public object Tag
		{
			get { return line; }
		}
		public event Action Saved;
		public event Action Closed;
		private void OnStageChanged( object sender, ProjectStageChangeArgs e )
		{
			EventRaiser.Raise( Saved );
			EventRaiser.Raise( Closed );
			EventRaiser.Raise( Opened );
		}
		private void OnProjectChanged( object sender, ProjectChangedEventArgs e )
		{
			EventRaiser.Raise( Saved );
			EventRaiser.Raise( Closed );
			EventRaiser.Raise( Opened );
		}
		public string Label
		{
			get { return line.Label; }
		}
		public event Action Opened;
	}
}
