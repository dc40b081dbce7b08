/*
 * Maps a system's kind to a display name through a fixed table of three entries.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

using TELVETIX.Base;

namespace SpeakerProfiles
{
    [Export]
    public class ModelTypeNameProvider : IModelTypeNameProvider
    {
        /// <summary>
        /// Any kind missing from the table, such as a new enum value, yields "Unknown" instead of
        /// throwing.
        /// </summary>
        public string GetTypeName(GeneralSystem system) => typeNames.ContainsKey(system.Kind) ? typeNames[system.Kind] : "Unknown";

        private static readonly Dictionary<GeneralSystem.SystemKind, string> typeNames = new Dictionary<GeneralSystem.SystemKind, string>()
        {
            { GeneralSystem.SystemKind.Cluster, "Cluster" },
            { GeneralSystem.SystemKind.LineArray, "Line array" },
            { GeneralSystem.SystemKind.Loudspeaker, "Loudspeaker" }
        };
    }
}
