using s4co;
using s4dr;
using s4dti;
using s4lo;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace App.Theming
{
	/// <summary>
	/// Gradient paint backed by a per-state gradient. Gradient exposes only the None state, through
	/// a view that is built on first read and cleared by SetHiGradient.
	/// </summary>
	internal class HiGradientPaint : IGradientPaint
	{
		/// <summary>
		/// Read-only adapter: ColorAt always samples HighlightState.None. Load and Save do nothing,
		/// and Identifier, Label and Kind return null or default values, so this view holds nothing
		/// of its own to store.
		/// </summary>
		private class GradientColorView : GradientData, IStyleItem, IValueHolder, IReadable, IWritable
		{
			private readonly GradientStopData hiGradient;
			public GradientColorView(GradientStopData hiGradient)
			{
				this.hiGradient = hiGradient;
			}
			public Color ColorAt(double position)
			{
				return this.hiGradient.yfjw(HighlightState.None, position);
			}
			public Token Identifier
			{
				get
				{
					return null;
				}
			}
			public void Load(IStorage storage, StorageKey key, LoadState state)
			{
			}
			public void Save(IStorage storage, StorageKey key, SaveState state)
			{
			}
			public string Label
			{
				get
				{
					return null;
				}
			}
			public StyleKind Kind
			{
				get
				{
					return default(StyleKind);
				}
			}
		}
		private readonly UniqueId id;
		private GradientStopData hiGradient;
		private HiGradientPaint.GradientColorView gradient;
		internal HiGradientPaint(GradientStopData hiGradient)
		{
			this.hiGradient = hiGradient;
			this.id = new UniqueId();
		}
		public long Magnitude
		{
			get
			{
				return (long)this.id;
			}
		}
		public void SetHiGradient(GradientStopData hiGradient)
		{
			this.hiGradient = hiGradient;
			this.gradient = null;
		}
		public GradientData Gradient
		{
			get
			{
				return this.gradient ?? (this.gradient = new HiGradientPaint.GradientColorView(this.hiGradient));
			}
		}
		public GradientStopData HiGradient
		{
			get
			{
				return this.hiGradient;
			}
		}
	}
}
