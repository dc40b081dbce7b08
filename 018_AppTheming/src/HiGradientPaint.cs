/*
 * Gradient paint built from a per-state highlight colour source, the reverse of GradientPaint:
 * HiGradient is held directly, and Gradient is a view created lazily over that source.
 * SetHiGradient swaps the source and drops the cached view, so the next Gradient read wraps the
 * new source. Views handed out earlier keep reading the old one. Magnitude is the id made in the
 * constructor.
 */
using S4.Core;
using Highlighting;
using s4lo;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace s4dti
{
	internal class HiGradientPaint : IGradientPaint
	{
		/// <summary>
		/// Read-only adapter: ColorAt always samples HighlightState.None. Load and Save do nothing,
		/// and Id, SerializationName and Descriptor return null or default values, so this view holds nothing
		/// of its own to store.
		/// </summary>
		private class GradientColorView : IGradient, IPersistable, IColorDescribable, IColorPersistable, IColorWriter
		{
			private readonly IHighlightColorSource hiGradient;
			public GradientColorView(IHighlightColorSource hiGradient)
			{
				this.hiGradient = hiGradient;
			}
			/// <summary>
			/// Example: ColorAt(0.5) returns hiGradient.GetColor(HighlightState.None, 0.5), so the
			/// other highlight states cannot be seen through this view.
			/// </summary>
			public Color ColorAt(double position)
			{
				return this.hiGradient.GetColor(HighlightState.None, position);
			}
			public ObjectId Id
			{
				get
				{
					return null;
				}
			}
			public void Load(IDataStore storage, KeyPath key, LoadState state)
			{
			}
			public void Save(IDataStore storage, KeyPath key, SaveState state)
			{
			}
			public string SerializationName
			{
				get
				{
					return null;
				}
			}
			public FormatVersion Descriptor
			{
				get
				{
					return default(FormatVersion);
				}
			}
		}
		private readonly UniqueId id;
		private IHighlightColorSource hiGradient;
		private HiGradientPaint.GradientColorView gradient;
		internal HiGradientPaint(IHighlightColorSource hiGradient)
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
		public void SetHiGradient(IHighlightColorSource hiGradient)
		{
			this.hiGradient = hiGradient;
			this.gradient = null;
		}
		public IGradient Gradient
		{
			get
			{
				return this.gradient ?? (this.gradient = new HiGradientPaint.GradientColorView(this.hiGradient));
			}
		}
		public IHighlightColorSource HiGradient
		{
			get
			{
				return this.hiGradient;
			}
		}
	}
}
