/*
 * Builds one polyline per sample tag for drawing level lines. A completed job supplies the
 * selected samples and the level range. UpdateCells projects each sample into the view plane,
 * lifts it by its scaled level and sorts the points by X. Cancellation or turning level lines off
 * clears the cells. Changed is raised through the GUI framework's Invoke after every rebuild or
 * clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using s4fgi;
namespace Licensing
{
	internal class ReflectionGroups : IGridData
	{
		private readonly GuiFramework gui;
		private readonly IPositionable view;
		private readonly IMotionInput motionInput;
		private readonly IStatusReader statusReader;
		private double maxLevel;
		private double minLevel;
		private ICollection<ICollection<Point2D>> cells = new List<ICollection<Point2D>>();
		private List<Sample> samples = new List<Sample>();
		public ReflectionGroups( IJobQueue jobQueue, IPositionable view, IMotionInput motionInput, IStatusReader statusReader, GuiFramework gui )
		{
			this.view = view;
			jobQueue.Completed += OnJobCompleted;
			jobQueue.Cancelled += Clear;
			this.motionInput = motionInput;
			this.statusReader = statusReader;
			this.gui = gui;
			this.statusReader.ShowLevelLinesChanged += OnShowLevelLinesChanged;
			this.motionInput.ScaleYChanged += OnScaleChanged;
		}
		public event Action Changed;
		public ICollection<ICollection<Point2D>> Cells
		{
			get { return cells; }
		}
		private void OnScaleChanged()
		{
			UpdateCells();
		}
		private void OnJobCompleted( object sender, IStateView state )
		{
			// StartTime and StopTime of the current state bound the level scale that UpdateCells
			// maps onto screen height.
			minLevel = state.Current.StartTime;
			maxLevel = state.Current.StopTime;
			samples = state.Owner.Samples.Where( sample => sample.IsSelected ).ToList();
			UpdateCells();
		}
		private void OnShowLevelLinesChanged()
		{
			if( statusReader.ShowLevelLines )
			{
				UpdateCells();
			}
			else
			{
				Clear();
			}
		}
		private void Clear()
		{
			cells = new List<ICollection<Point2D>>();
			gui.Invoke( OnCleared );
		}
		private void UpdateCells()
		{
			IEnumerable<IGrouping<object, Sample>> groups = samples.GroupBy( sample => sample.Tag );
			List<ICollection<Point2D>> newCells = new List<ICollection<Point2D>>();
			// Example: ScaleY 2, MinPixelDistance 10 and MaxPixelDistance 50 give an offset of 20
			// and a range of 80 pixel sizes. A sample level halfway between minLevel and maxLevel
			// is then lifted by 20 + 40 = 60 pixel sizes, expressed in meters.
			double offset = motionInput.ScaleY * statusReader.MinPixelDistance * DisplayUnits.PixelSizeMeters;
			double range = motionInput.ScaleY * statusReader.MaxPixelDistance * DisplayUnits.PixelSizeMeters - offset;
			double levelRange = maxLevel - minLevel;
			foreach( IGrouping<object, Sample> group in groups )
			{
				List<Point2D> points = new List<Point2D>();
				foreach( Sample sample in group )
				{
					Point2D point = view.Location.ProjectToPlane( new Point3D( sample.Position.X, sample.Position.Y, sample.Position.Z ) );
					point += new Point2D( 0d, offset + range * ( sample.Level - minLevel ) / levelRange );
					points.Add( point );
				}
				points.Sort( ( first, second ) => first.X.CompareTo( second.X ) );
				newCells.Add( points );
			}
			// The list is replaced, not edited, so a caller holding the old Cells keeps an
			// unchanged collection.
			cells = newCells;
			gui.Invoke( OnUpdated );
		}
		private void OnCleared()
		{
			EventRaiser.Raise( Changed );
		}
		private void OnUpdated()
		{
			EventRaiser.Raise( Changed );
		}
	}
}
