/*
 * Holds the editable state of one speaker element: the item it uses, a pivot point, a tilt
 * rotation, a level, a name, an id and a path list. The Anchor and End positions are derived from
 * the pivot, the tilt and the item's start and end offsets. They are cached until Commit clears
 * them, which happens when Output or the pivot and tilt change. Setters raise events only on a
 * real change: Output raises Saved, Level raises Loaded, Name raises Cleared and Path raises
 * Changed.
 */
namespace Licensing
{
	using System;
	using System.Collections.Generic;
	
	internal class SpeakerElement : IPatchEditor
	{
		private IPatchItem output;
		private global::Geometry.Point3D anchor;
		private List<string> path;
		private double level;
		private Guid id;
		private string name;
		private global::Geometry.HorVerRotation start;
		private global::Geometry.Point3D end;
		private global::Geometry.Point3D pivot;
		private readonly object syncRoot = new object();
		/// <summary>
		/// End and Anchor start null so they are computed on first read; each instance gets a fresh
		/// Guid.
		/// </summary>
		public SpeakerElement(IPatchItem item)
		{
			this.output = item;
			this.pivot = new global::Geometry.Point3D();
			this.start = new global::Geometry.HorVerRotation();
			this.end = null;
			this.anchor = null;
			this.path = new List<string>();
			this.id = Guid.NewGuid();
		}
		public IPatchItem Output
		{
			get { return this.output; }
			// Compares by reference. The caches are cleared and the name reset to empty before
			// Saved. The reset writes the field directly, so Cleared is not raised.
			set
			{
				if (!ReferenceEquals(this.output, value)) {
					this.output = value;
					this.Commit();
					this.name = "";
					this.RaiseSaved();
				}
			}
		}
		public List<string> Path
		{
			get { return this.path; }
			// Compares by reference only, so adding to the existing list raises nothing.
			set
			{
				if (!ReferenceEquals(this.path, value)) {
					this.path = value;
					EventRunner.EventRaiser.Raise(this.Changed);
				}
			}
		}
		public string Name
		{
			get { return this.name; }
			set
			{
				if (this.name != value) {
					this.name = value;
					this.RaiseCleared();
				}
			}
		}
		public double Level
		{
			get { return this.level; }
			set
			{
				// Changes of at most double.Epsilon are ignored and raise no Loaded.
				if (Math.Abs(this.level - value) > double.Epsilon) {
					this.level = value;
					EventRunner.EventRaiser.Raise(this.Loaded);
				}
			}
		}
		public Guid Id
		{
			get { return this.id; }
			set { this.id = value; }
		}
		public global::Geometry.HorVerRotation Start
		{
			get { return this.start; }
		}
		/// <summary>
		/// The Y coordinate is the pivot's; the offset's Y is not added. The cached object is
		/// returned, so caller edits persist until Commit.
		/// </summary>
		public global::Geometry.Point3D End
		{
			get
			{
				if (this.end == null) {
					this.end = this.Pivot.Clone();
					// Rotates the box end offset by the tilt direction and adds it to the pivot,
					// and caches the result. Example: with Vertical = (0,1) and an offset of (2,0)
					// the point lies 2 units along Z from the pivot.
					this.end.X += this.Output.End.X * this.Start.Vertical.Cosine - this.Output.End.Z * this.Start.Vertical.Sine;
					this.end.Z += this.Output.End.Z * this.Start.Vertical.Cosine + this.Output.End.X * this.Start.Vertical.Sine;
				}
				return this.end;
			}
		}
		/// <summary>
		/// Same rotation as End but with the item's start offset. Example: Cosine 1, Sine 0, start
		/// (1,2,3) and pivot (0,0,0) give (1,0,3).
		/// </summary>
		public global::Geometry.Point3D Anchor
		{
			get
			{
				if (this.anchor == null) {
					this.anchor = this.Pivot.Clone();
					this.anchor.X += this.Output.Start.X * this.Start.Vertical.Cosine - this.Output.Start.Z * this.Start.Vertical.Sine;
					this.anchor.Z += this.Output.Start.Z * this.Start.Vertical.Cosine + this.Output.Start.X * this.Start.Vertical.Sine;
				}
				return this.anchor;
			}
		}
		public global::Geometry.Point3D Pivot
		{
			get { return this.pivot; }
		}
		public event Action Loaded;
		public event Action Saved;
		public event Action Cleared;
		public event Action Changed;

		/// <summary>
		/// The copy keeps the same id and shares the Output item. Rotation and pivot are cloned and
		/// path entries are copied into a new list. Cached positions and event subscribers are not
		/// carried over.
		/// </summary>
		public SpeakerElement Snapshot()
		{
			SpeakerElement copy = new SpeakerElement(this.Output);
			copy.level = this.level;
			copy.start = this.start.Clone();
			copy.pivot = this.pivot.Clone();
			copy.id = this.id;
			copy.name = this.name;
			for (int i = 0; i < this.path.Count; i++) {
				copy.path.Add(this.path[i]);
			}
			return copy;
		}
		/// <summary>
		/// The next End or Anchor read recomputes from the current pivot, tilt and item.
		/// </summary>
		public void Commit()
		{
			lock (this.syncRoot) {
				this.anchor = null;
				this.end = null;
			}
		}
		/// <summary>
		/// Exact comparison of each coordinate and the angle. The pivot is updated in place with
		/// CopyFrom, so its object identity stays the same. No event is raised.
		/// </summary>
		public void Move(global::Geometry.Point3D position, double angle)
		{
			if (this.pivot.X != position.X || this.pivot.Y != position.Y || this.pivot.Z != position.Z ||
				this.start.Vertical.Radians != angle) {
				this.pivot.CopyFrom(position);
				this.start.Vertical.Radians = angle;
				Commit();
			}
		}
		private void RaiseSaved()
		{
			Action action = this.Saved;
			if (action != null) {
				action();
			}
		}
		private void RaiseCleared()
		{
			Action action = this.Cleared;
			if (action != null) {
				action();
			}
		}
	}
}
