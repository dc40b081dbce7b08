/*
 * Disposable page image exposing its text, width, height, scale, path, tags, the System.Drawing
 * Image and its format; only Label is settable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace Documents
{
    public interface IPageImage : IDisposable
    {
        string Text { get; }
        int Width { get; }
        int Height { get; }
        float Scale { get; }
        string Path { get; }
        IEnumerable<string> Tags { get; }
        Image Image { get; }
        ImageFormat Format { get; }
        string Label { get; set; }
    }
}
