using System;
using System.Collections.Generic;
namespace s4dti
{
	/// <summary>
	/// Hands out paints by name and tells when they change.
	/// </summary>
	public interface IPaintFactory
	{
		event Action ThemeChanged;
		event Action<List<long>> ThemeIdsChanged;
		IPaint GetColor(string name);
		IGradientPaint GetGradient(string name);
		IImagePaint GetImage(string name);
	}
}
