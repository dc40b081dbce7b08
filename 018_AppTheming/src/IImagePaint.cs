using Highlighting;
using System.Drawing;
namespace s4dti
{
	/// <summary>
	/// A named theme image: the plain image and the image per highlight state.
	/// </summary>
	public interface IImagePaint
	{
		long Magnitude { get; }
		Image Image { get; }
		IStateImages Decorator { get; }
	}
}
