/*
 * Turns license bundles, read from disk or passed in as bytes, into ProjectFile entries:
 * LicenseChecker validates the bytes, RenderPreview draws a 468x60 banner, and SystemTypeMapper
 * maps the license kind. When the bundle comes from a file, a .dll with the same base name beside
 * it is attached to the entry's Attributes by file name, together with the extra files that
 * library reports. Plugin libraries load in-process first and fall back to a sandboxed host, and
 * they are given the current thread's UI culture. Host must be assigned before ResolveSource is
 * called, because that method dereferences it.
 */
using S4.Core;
using FileDialogs;
using BRASATRA.ObjectModel;
using BRASATRA.SoundSources;
using System;
using App.Printing;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using System.ComponentModel.Composition.Hosting;
using BRASATRA.Plugin;
using Geometry;
using eaba;
using s3;
using s4sy;

namespace Licensing
{
    internal static class LibraryLoader
    {
        private static SystemDefinitionConverter host;

        public static SystemDefinitionConverter Host {
            get { return host; }
            set { host = value; }
        }

        /// <summary>
        /// Throws ArgumentException when the file is missing. The entry keeps the raw bundle bytes
        /// and a null source. For example, Rig.tsd makes the loader look for Rig.dll in the same
        /// folder.
        /// </summary>
        public static ProjectFile LoadFromFile(FileInfo file) {
            if (!file.Exists) {
                throw new ArgumentException("File " + file.FullName + " does not exist.");
            }

            var bundle = File.ReadAllBytes(file.FullName);
            var definition = LicenseChecker.ValidateBytes(bundle);
            var entry = new ProjectFile(file.Name, definition.ModelName, definition.Manufacturer, definition.Version, DateTime.Now, RenderPreview(definition), definition.Description, SystemTypeMapper.ToSystemType(definition.Kind), bundle, null);
            //look for a dll which has the same name as the tsd
            var dllfile = new FileInfo(Path.ChangeExtension(file.FullName, "dll"));
            // Library files are attached only when the sibling dll exists; otherwise the entry
            // carries just the bundle.
            if (dllfile.Exists) {
                AttachLibraryFiles(dllfile, entry);
            }
            return entry;
        }

        /// <summary>
        /// Builds the same kind of entry as LoadFromFile, but never looks for a sibling dll, and it
        /// passes source through unchanged.
        /// </summary>
        public static ProjectFile LoadFromBytes(byte[] bundle, string name, string source = null) {
            var def = LicenseChecker.ValidateBytes(bundle);
            var type = SystemTypeMapper.ToSystemType(def.Kind);
            return new ProjectFile(name, def.ModelName, def.Manufacturer, def.Version, DateTime.Now, RenderPreview(def), def.Description, type, bundle, source);
        }

        /// <summary>
        /// The banner is always 468x60. The logo is scaled to the banner's height with its aspect
        /// ratio kept and drawn from the left edge, so a wider logo is cut off on the right and a
        /// narrower one leaves the rest of the bitmap untouched.
        /// </summary>
        public static Bitmap RenderPreview(License license) {
            var picture = new Bitmap(468, 60);
            // Only the first logo image is consulted, and empty image data falls back to a solid
            // banner in the license background colour.
            if (license.Logo.Images[0].Data.Length == 0) {
                return RenderFallback(license);
            } else {
                var image = new MemoryStream(license.Logo.Images[0].Data); // binary image content
            Image img = null;
                try {
                    img = Image.FromStream(image);
                } catch (ArgumentException) {
                    return RenderFallback(license);
                }
                using (Graphics graph = Graphics.FromImage(picture)) {
                    // For example, a 936x120 logo gives scaleFactor 2 and is drawn at 468x60.
                    float scaleFactor = (float)img.Height / (float)picture.Height;
                    graph.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    int nWidth = (int)Math.Round(img.Width / scaleFactor);
                    graph.DrawImage(img, 0, 0, nWidth, picture.Height);
                }
                return picture;
            }
        }

        public static IMediaInfo ResolveSource(IQueryResult source) {
            return Host.Convert(source);
        }

        /// <summary>
        /// If TryLoadTypes fails for IPluginInfo, the scope is replaced by a sandboxed host. The
        /// out parameter hands back whichever scope actually produced the library.
        /// </summary>
        public static ILibrary LoadLibrary(string path, out IPluginScope scope) {
            scope = new AssemblyTypeLoader(path);
            if (!scope.TryLoadTypes(new[] { typeof(IPluginInfo) })) {
                scope = new SandboxedAssemblyHost(path);
            }
            var ret = CreateLibrary(scope);
            // Language and formatting follow the calling thread's UI culture, so the result
            // depends on which thread loads the library.
            ret.SetLanguage(Thread.CurrentThread.CurrentUICulture.Name);
            ret.SetFormatProvider(Thread.CurrentThread.CurrentUICulture);

            return ret;
        }

        /// <summary>
        /// Writes the media's bundle files into its cache folder, creating the folder if needed. It
        /// returns the path of the dll named after the media file path, for example folder\Rig.dll
        /// for Rig.tsd.
        /// </summary>
        public static string PrepareCachePath(IMediaInfo media, IValueStore store) {
            var folder = store.GetBundleCachePath(media);
            DirectoryAccess.EnsureDirectory(folder);
            store.WriteBundleFiles(media, folder);
            return Path.Combine(folder, Path.ChangeExtension(media.FilePath, ".dll"));
        }

        public static IEnumerable<DirectoryInfo> GetTempDirectories() {
            return GetTempPaths().Select(path => new DirectoryInfo(path));
        }

        private static IEnumerable<string> GetTempPaths() {
            // ToArray gives callers a fixed snapshot taken when this method runs.
            return ReadTempPaths().ToArray();
        }

        /// <summary>
        /// The dll is attached first so that its name is already in Attributes when
        /// GetDependentFiles filters out names that are already present.
        /// </summary>
        private static void AttachLibraryFiles(FileInfo dll, ProjectFile entry) {
            entry.AttachFiles(new[] { dll });
            entry.AttachFiles(GetDependentFiles(dll, entry));
        }

        private static IEnumerable<FileInfo> GetDependentFiles(FileInfo dll, ProjectFile entry) {
            var library = new SandboxedAssemblyHost(dll.FullName);
            // Names the library reports are resolved against the dll's folder, after dropping the
            // entry's own file path and any name already attached.
            var files = CreateLibrary(library).GetFiles().ExcludeSelf(entry).Where(name => !entry.Attributes.ContainsKey(name)).Select(name => new FileInfo(Path.Combine(dll.DirectoryName, name))).ToArray();
            // The query is materialised with ToArray before Dispose, so it does not run later
            // against a disposed host.
            library.Dispose();
            return files;
        }

        private static ILibrary CreateLibrary(IPluginScope scope) {
            // Uses the first ILibrary instance the scope returns; First throws if there is none.
            return (ILibrary)scope.GetInstances(new List<Type> { typeof(ILibrary) }, scope).First();
        }

        private static IEnumerable<string> ExcludeSelf(this IEnumerable<string> names, ProjectFile entry) {
            return names.Where(name => name != entry.FilePath);
        }

        private static void AttachFiles(this ProjectFile entry, IEnumerable<FileInfo> files) {
            // Names already in Attributes are skipped, so a file is never added twice. Files that
            // do not exist on disk are silently ignored.
            foreach (var file in files.Where(candidate => !entry.Attributes.ContainsKey(candidate.Name))) {
                if (File.Exists(file.FullName)) {
                    entry.Attributes.Add(file.Name, File.ReadAllBytes(file.FullName));
                }
            }
        }

        private static IEnumerable<string> ReadTempPaths() {
            var values = new List<string>();

            // The machine-wide value comes before the per-user value, and empty values are
            // dropped, so the list holds zero, one or two paths; identical paths are kept as two
            // entries.
            string str1 = ProjectLocator.ReadProjectPath(Registry.LocalMachine, "Temp");
            string str2 = ProjectLocator.ReadProjectPath(Registry.CurrentUser, "Temp");
            if (str1.Length > 0) {
                values.Add(str1);
            }
            if (str2.Length > 0) {
                values.Add(str2);
            }
            return values;
        }

        private static Bitmap RenderFallback(License license) {
            // BackgroundColor is read as a packed ARGB integer.
            return RenderSolid(Color.FromArgb(license.BackgroundColor));
        }

        private static Bitmap RenderSolid(Color color) {
            var bmp = new Bitmap(468, 60);
            using (var graph = Graphics.FromImage(bmp))
            using (var brush = new SolidBrush(color)) {
                graph.FillRectangle(brush, 0, 0, bmp.Width, bmp.Height);
            }
            return bmp;
        }

        /// <summary>
        /// Enumerates lazily by index through Count and the indexer, so the list is read when the
        /// sequence is iterated, not when this method is called.
        /// </summary>
        public static IEnumerable<T> GetItems<T>(this ReadOnlyItemList<T> list) where T : uupg {
            return Enumerable.Range(0, list.Count).Select(index => list[index]);
        }
        public static IEnumerable<ArrayElement> GetEntries(this IList<ArrayElement> entries) {
            return Enumerable.Range(0, entries.Count).Select(index => entries[index]);
        }
    }
}
