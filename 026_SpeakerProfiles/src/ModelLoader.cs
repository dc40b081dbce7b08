/*
 * Parses raw file bytes into an S3.SystemDocument and then reads a GeneralSystem from it.
 * Exceptions from Load propagate to the caller, and GllLoaderFactory maps them to load statuses.
 */
using System.ComponentModel.Composition;

using TELVETIX.Base;
using S4.Core;

namespace SpeakerProfiles
{
    [Export]
    public class ModelLoader : IModelLoader
    {
        public Optional<GeneralSystem> LoadModel(byte[] content)
        {
            S3.SystemDocument document = new S3.SystemDocument(true);
            document.Load(content);

            GeneralSystem system = null;
            if (!GeneralSystemReader.TryRead(document, ref system))
                return default(Optional<GeneralSystem>);
            return new Optional<GeneralSystem>(system);
        }
    }
}
