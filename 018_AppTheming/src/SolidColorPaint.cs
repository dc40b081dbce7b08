using S4.Core;
using Highlighting;
using s4lo;
using System.Drawing;
using System.Runtime.CompilerServices;
namespace s4dti
{
	/// <summary>
	/// Paint with one colour. Its fill returns that colour for every highlight state.
	/// </summary>
	public class SolidColorPaint : IPaint
	{
		private SolidFill fill;
		private Color color;
		private readonly ObjectId token = new ObjectId();
		public SolidColorPaint(Color color)
		{
			this.Color = color;
			// The fill is built from the colour, and rebuilt whenever the colour changes.
			this.fill = new SolidFill(this.Color);
		}
		public Color Color
		{
			get
			{
				return this.color;
			}
			set
			{
				this.color = value;
				this.fill = new SolidFill(value);
			}
		}
		public long Magnitude
		{
			get
			{
				return (long)this.token.Value;
			}
		}
		public IStateColors Fill
		{
			get
			{
				return this.fill;
			}
		}
	}
	/// <summary>
	/// Fill that ignores the highlight state. Load and Save do nothing, and Id, SerializationName and
	/// Descriptor return null or default values.
	/// </summary>
	internal class SolidFill : IStateColors, IPersistable, IColorDescribable, IColorPersistable, IColorWriter
	{
		private readonly Color color;
		internal SolidFill(Color color)
		{
			this.color = color;
		}
		[IndexerName("xnxc")]
		public Color this[HighlightState state]
		{
			get
			{
				return this.color;
			}
		}
		public void Load(IDataStore storage, KeyPath key, LoadState state)
		{
		}
		public ObjectId Id
		{
			get
			{
				return null;
			}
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
		public void Save(IDataStore storage, KeyPath key, SaveState state)
		{
		}
	}
}
