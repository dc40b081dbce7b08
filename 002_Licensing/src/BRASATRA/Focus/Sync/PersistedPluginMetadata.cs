/*
 * Describes one plugin's metadata as a JSON data contract and converts whole sequences of such
 * records to and from UTF-8 JSON text with DataContractJsonSerializer. The stored text is
 * therefore a JSON array of objects. After reading, a deserialization callback replaces any absent
 * list member with an empty array, so code that reads the lists can enumerate them without null
 * checks.
 */
namespace BRASATRA.Focus.Sync
{
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Text;

    [DataContract]
    public class PersistedPluginMetadata
    {
        /// <summary>
        /// IsRequired makes deserialization fail when this member is absent from a JSON object;
        /// Version below behaves the same way.
        /// </summary>
        [DataMember(Name = "DefaultName", IsRequired = true)]
        public string DefaultName { get; set; }

        [DataMember(Name = "Version", IsRequired = true)]
        public string Version { get; set; }

        [DataMember(Name = "NecessaryForGll")]
        public bool NecessaryForGll { get; set; }

        [DataMember(Name = "MandatoryModules")]
        public IEnumerable<string> MandatoryModules { get; set; }

        [DataMember(Name = "OptionalModules")]
        public IEnumerable<string> OptionalModules { get; set; }

        [DataMember(Name = "ExceptionsFromNecessityForGll")]
        public IEnumerable<string> ExceptionsFromNecessityForGll { get; set; }

        /// <summary>
        /// Runs after the serializer has filled the object; list members missing from the JSON
        /// would otherwise stay null.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserializedDefaults(StreamingContext context)
        {
            if (MandatoryModules == null)
            {
                MandatoryModules = new string[0];
            }

            if (OptionalModules == null)
            {
                OptionalModules = new string[0];
            }

            if (ExceptionsFromNecessityForGll == null)
            {
                ExceptionsFromNecessityForGll = new string[0];
            }

        }

        public static IEnumerable<PersistedPluginMetadata> Deserialize(string input)
        {
            var serializer = new DataContractJsonSerializer(typeof(IEnumerable<PersistedPluginMetadata>));
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(input)))
            {
                // The result is cast back to the requested sequence type; malformed JSON or a
                // missing required member makes ReadObject throw instead.
                return (IEnumerable<PersistedPluginMetadata>)serializer.ReadObject(stream);
            }
        }

        public static string Serialize(IEnumerable<PersistedPluginMetadata> input)
        {
            var serializer = new DataContractJsonSerializer(typeof(IEnumerable<PersistedPluginMetadata>));
            string output;
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, input);
                output = Encoding.UTF8.GetString(stream.ToArray());
            }

            return output;
        }
    }
}
