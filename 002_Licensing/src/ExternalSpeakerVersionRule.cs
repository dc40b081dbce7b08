/*
 * Records, under the flag "ExternalSpeakerDllVersion", the assembly version of a DLL that is
 * stored with an item. The item is converted to media through the scope handle. The DLL is looked
 * up among the media's attributes under the media file path with a ".dll" extension. Mono.Cecil
 * then reads the version from the DLL's bytes. When no DLL is found, the default version is
 * written instead.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using Mono.Cecil;
using s4sy;

namespace Licensing
{
    [Export]
    internal class ExternalSpeakerVersionRule : IAttributeSource
    {
        private readonly IScopeHandle scopeHandle;
        private readonly IEntryFilter entryFilter;
        private readonly string defaultVersion = string.Empty;
        private readonly IEnumerable<string> dependencies = new string[0];
        private readonly string name = "ExternalSpeakerDllVersion";

        public ExternalSpeakerVersionRule(IScopeHandle prmCache, IEntryFilter entryFilter)
        {
            scopeHandle = prmCache;
            this.entryFilter = entryFilter;
        }

        public string DefaultVersion
        {
            get { return defaultVersion; }
        }

        public IEnumerable<string> Dependencies
        {
            get { return dependencies; }
        }

        public string Name
        {
            get { return name; }
        }

        public bool Apply(IQueryResult prmSystem)
        {
            // Unsupported data types make Apply return false, and CompatibilityRunner then marks
            // the whole item as failed.
            if (entryFilter.IsUnsupportedGll(prmSystem.DataType))
            {
                return false;
            }
            // A missing DLL still counts as success. The flag then gets DefaultVersion.
            prmSystem.Flags[Name] = ReadVersion(prmSystem);
            return true;
        }

        private string ReadVersion(IQueryResult prmSystem)
        {
            EventRunner.Optional<byte[]> speakerDll = FindSpeakerDll(scopeHandle.Convert(prmSystem));
            if (!speakerDll.HasValue)
            {
                return DefaultVersion;
            }
            return ReadAssemblyVersion(speakerDll.Value);
        }

        private static string ReadAssemblyVersion(byte[] assemblyBytes)
        {
            return AssemblyDefinition.ReadAssembly(new MemoryStream(assemblyBytes)).Name.Version.ToString();
        }

        private static EventRunner.Optional<byte[]> FindSpeakerDll(IMediaInfo media)
        {
            // Only the extension is swapped: "C:\sys\main.cfg" becomes "C:\sys\main.dll", and that
            // string is the attribute key.
            string dllPath = Path.ChangeExtension(media.FilePath, ".dll");
            // When no attribute is stored under that path, null is passed to the conversion.
            return (EventRunner.Optional<byte[]>) (media.Attributes.ContainsKey(dllPath) ? media.Attributes[dllPath] : null);
        }
    }
}
