using System.Collections.Generic;

namespace FileBundles
{
    /// <summary>
    /// Extensions include the leading dot.
    /// </summary>
    public static class FileExtensions
    {
        public const string GllExtension = ".gll";
        public const string SpkExtension = ".spk";
        public const string DllExtension = ".dll";
        public const string MatExtension = ".mat";
    }

    /// <summary>
    /// The primary file is never part of AdditionalFiles.
    /// </summary>
    public interface IFileBundle
    {
        IBundleFile PrimaryFile { get; }

        /// <summary>Returns the related files of the spec file: 
        /// Data stored in the GLL, dependent files (e.g. in DLL and SPK) and images.
        /// Does not return the containing spec file.</summary>
        IEnumerable<IBundleFile> AdditionalFiles { get; }

        BundleType Kind { get; }
    }

}
