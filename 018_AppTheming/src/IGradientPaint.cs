using Highlighting;
namespace s4dti
{
	/// <summary>
	/// A named theme gradient: the plain gradient and the gradient per highlight state.
	/// </summary>
	public interface IGradientPaint
	{
		long Magnitude { get; }
		IGradient Gradient { get; }
		IHighlightColorSource HiGradient { get; }
	}
}
