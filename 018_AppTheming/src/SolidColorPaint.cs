using s4co;
using s4dr;
using s4dti;
using s4lo;
using System.Drawing;
using System.Runtime.CompilerServices;
namespace App.Theming
{
	/// <summary>
	/// Paint with one colour. Its fill returns that colour for every highlight state.
	/// </summary>
	public class SolidColorPaint : IPaint
	{
		private readonly SolidFill fill;
		private Color color;
		private readonly Token token = new Token();
		public SolidColorPaint(Color color)
		{
			this.Color = color;
			// The fill is built once, from the colour passed to the constructor.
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
			}
		}
		public long Magnitude
		{
			get
			{
				return (long)this.token.mnhe;
			}
		}
		public ColorData Fill
		{
			get
			{
				return this.fill;
			}
		}
	}
	/// <summary>
	/// Fill that ignores the highlight state. Load and Save do nothing, and Identifier, Label and
	/// Kind return null or default values.
	/// </summary>
	internal class SolidFill : ColorData, IStyleItem, IValueHolder, IReadable, IWritable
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
		public void Load(IStorage storage, StorageKey key, LoadState state)
		{
		}
		public Token Identifier
		{
			get
			{
				return null;
			}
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
		public void Save(IStorage storage, StorageKey key, SaveState state)
		{
		}
	}
}
