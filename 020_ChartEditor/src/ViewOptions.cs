/*
 * Read-only bundle of view settings exposed through IViewOptions: pixel size, offsets, a closed
 * flag, an index sequence, world bounds, style, two Brush modes, an alignment kind and an IPaint
 * layout. Every property has a private setter and is assigned only in the constructor, so values
 * are fixed once built. No argument is checked, so nulls and negative sizes are stored as given.
 */
using Geometry;
using s4dtg;
using s4dti;

namespace ChartEditor
{
	public class ViewOptions : IViewOptions
	{
		public double OffsetX
		{
			get
			{
				return this.offsetX;
			}

			private set
			{
				this.offsetX = value;
			}
		}

		public double OffsetY
		{
			get
			{
				return this.offsetY;
			}

			private set
			{
				this.offsetY = value;
			}
		}

		public int Width
		{
			get
			{
				return this.width;
			}

			private set
			{
				this.width = value;
			}
		}

		public int Height
		{
			get
			{
				return this.height;
			}

			private set
			{
				this.height = value;
			}
		}

		public bool IsClosed
		{
			get
			{
				return this.isClosed;
			}

			private set
			{
				this.isClosed = value;
			}
		}

		public System.Collections.Generic.IEnumerable<int> Indices
		{
			get
			{
				return this.indices;
			}

			private set
			{
				this.indices = value;
			}
		}

		public BoundingBox Bounds
		{
			get
			{
				return this.bounds;
			}

			private set
			{
				this.bounds = value;
			}
		}

		public RenderStyle Style
		{
			get
			{
				return this.style;
			}

			private set
			{
				this.style = value;
			}
		}

		public Brush PrimaryMode
		{
			get
			{
				return this.primaryMode;
			}

			private set
			{
				this.primaryMode = value;
			}
		}

		public AlignmentKind Alignment
		{
			get
			{
				return this.alignment;
			}

			private set
			{
				this.alignment = value;
			}
		}

		public IPaint Layout
		{
			get
			{
				return this.layout;
			}

			private set
			{
				this.layout = value;
			}
		}

		public Brush SecondaryMode
		{
			get
			{
				return this.secondaryMode;
			}

			private set
			{
				this.secondaryMode = value;
			}
		}

		/// <summary>
		/// Parameters are not in property order: offsetX and offsetY come after primaryMode, and
		/// secondaryMode comes last, so positional callers must follow this signature rather than
		/// the property list.
		/// </summary>
		public ViewOptions(int width, int height, bool isClosed, System.Collections.Generic.IEnumerable<int> indices, BoundingBox bounds, RenderStyle style, Brush primaryMode, double offsetX, double offsetY, AlignmentKind alignment, IPaint layout, Brush secondaryMode)
		{
			this.OffsetX = offsetX;
			this.OffsetY = offsetY;
			this.Width = width;
			this.Height = height;
			this.IsClosed = isClosed;
			// Keeps the caller's sequence reference rather than a copy, so a lazily evaluated or
			// later-mutated sequence is seen as it stands at each enumeration.
			this.Indices = indices;
			this.Bounds = bounds;
			this.Style = style;
			this.PrimaryMode = primaryMode;
			this.Alignment = alignment;
			this.Layout = layout;
			this.SecondaryMode = secondaryMode;
		}

		private double offsetX;

		private double offsetY;

		private int width;

		private int height;

		private bool isClosed;

		private System.Collections.Generic.IEnumerable<int> indices;

		private BoundingBox bounds;

		private RenderStyle style;

		private Brush primaryMode;

		private AlignmentKind alignment;

		private IPaint layout;

		private Brush secondaryMode;
	}
}
