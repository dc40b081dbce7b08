/*
 * Turns a Gll bundle into an ILoadResult by passing the primary file's bytes to the injected
 * IModelLoader. Exceptions and an empty model are mapped to a LoadStatus with a message that
 * starts with the file name. Only a bundle of any other kind throws an ArgumentException instead
 * of producing a result.
 */
using System;
using System.ComponentModel.Composition;

using TELVETIX.Base;
using S4.Core;
using FileBundles;
using Geometry;

namespace SpeakerProfiles
{
    [Export]
    public class GllLoaderFactory : ILoaderFactory
    {
        private readonly IModelLoader loader;

        public GllLoaderFactory(IModelLoader fileGllAdapter)
        {
            ArgumentGuard.ThrowIfNullNamed(fileGllAdapter, nameof(fileGllAdapter));
            loader = fileGllAdapter;
        }

        public ILoadResult CreateLoader(IFileBundle file)
        {
            if (file.Kind != BundleType.Gll)
                throw new ArgumentException(string.Format("File type should be {0} (but was {1}).", BundleType.Gll, file.Kind));

            Optional<GeneralSystem> model;
            // The catches run from specific to general. A missing native library and a
            // wrong-architecture image get their own statuses, and anything else becomes
            // UnknownError.
            try
            {
                model = loader.LoadModel(file.PrimaryFile.Data);
            }
            catch (DllNotFoundException)
            {
                string message = file.PrimaryFile.FileName;
                return new LoadResult(null, LoadStatus.DllNotFound, message);
            }
            catch (BadImageFormatException)
            {
                string message = file.PrimaryFile.FileName;
                return new LoadResult(null, LoadStatus.BadImageFormat, message);
            }
            catch(Exception exception)
            {
                // Two line breaks separate the file name from the exception text in the message.
                string message =  file.PrimaryFile.FileName + "\r\n\r\n" + exception.Message;
                return new LoadResult(null, LoadStatus.UnknownError, message);
            }

            // An empty Optional means the loader ran without throwing but could not read a system,
            // which is reported as InstantiationFailed.
            if (model.IsEmpty)
            {
                string message = file.PrimaryFile.FileName + "\r\nGenSystem instantiation returned false.";
                return new LoadResult(null, LoadStatus.InstantiationFailed, message);
            }
            // Success carries the loaded system with an empty message.
            return new LoadResult(model.Value, LoadStatus.Ok, "");
        }
    }
}
