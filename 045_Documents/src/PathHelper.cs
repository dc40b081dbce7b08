/*
 * Turns a relative path into one under the application base directory; rooted paths are returned
 * unchanged.
 */
using System;
using System.IO;

namespace Documents
{
    public static class PathHelper
    {
        public static string ResolvePath(string path)
        {
            return !Path.IsPathRooted(path) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path) : path;
        }
    }
}
