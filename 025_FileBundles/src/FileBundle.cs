/*
 * Immutable holder of a bundle's kind, primary file and additional files, checked once at
 * construction. The primary file and the additional array go through ArgumentGuard null checks. A
 * null element in the array throws ArgumentException naming the first null index.
 */
using Geometry;
using System.Collections.Generic;
using System.Linq;
using System;

namespace FileBundles
{
    public class FileBundle : IFileBundle
    {
        private readonly IBundleFile _primaryFile;
        private readonly IEnumerable<IBundleFile> _additionalFiles;
        private readonly BundleType _bundleType;

        /// <summary>
        ///     Constructor for <see cref="FileBundle" />. The primary file must not be <c>null</c>.
        /// </summary>
        public FileBundle(BundleType bundleType, IBundleFile primaryFile, params IBundleFile[] additionalFiles)
        {
            ArgumentGuard.ThrowIfNullNamed(primaryFile, "primaryFile");
            ArgumentGuard.ThrowIfNullNamed(additionalFiles, "additionalFiles");

            if (additionalFiles.Any(af => af == null))
            {
                // For {a, null, null} the position reported is 1, the first null.
                int position = additionalFiles.Select((sf, i) => new { Value = sf, Index = i }).First(a => a.Value == null).Index;
                throw new ArgumentException($"Source file at position {position} in " +
                        $"{nameof(additionalFiles)} is null.");
            }

            _bundleType = bundleType;
            _primaryFile = primaryFile;
            // The array is stored as given, not copied, so later changes the caller makes to it
            // show through AdditionalFiles.
            _additionalFiles = additionalFiles;
        }

        public IBundleFile PrimaryFile { get { return _primaryFile; } }

        public IEnumerable<IBundleFile> AdditionalFiles { get { return _additionalFiles; } }

        public BundleType Kind { get { return _bundleType; } }
    }
}
