using System;
using System.Runtime.InteropServices;
namespace Dsp
{
public class NativeGdi
{
	/// <summary>
	/// Imports the native GDI object-selection call.
	/// </summary>
	[DllImport("GDI32.dll")]

	public static extern bool SelectObject(IntPtr deviceContext, IntPtr handle);
}
}
