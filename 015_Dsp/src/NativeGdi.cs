/*
 * Declares the GDI32 SelectObject function for platform invoke calls.
 */
using System;
using System.Runtime.InteropServices;
namespace s3
{
public class NativeGdi
{
	[DllImport("GDI32.dll")]

	public static extern bool SelectObject(IntPtr deviceContext, IntPtr handle);
}
}
