using System.Collections.Generic;
using System.Linq;

namespace s4sogll
{
    /// <summary>
    /// What an element (TimedSample) of a loudspeaker project is: the box type of the system definition it is
    /// made from, with its outline (metres, z up), its outputs (the box's inputs), the input configurations it
    /// can be fed by, and the point below it where the next element of an array hangs (EndPoint).
    /// </summary>
    public class ElementDefinition
    {
        public ElementDefinition(string name, string description, eaba.Mesh outline, IList<OutputSlot> outputs, IDictionary<string, InputConfiguration> inputConfigurations)
        {
            Name = name;
            Description = description;
            Outline = outline;
            Outputs = outputs;
            InputConfigurations = inputConfigurations;
            EndPoint = outline.Points.Count == 0 ? new s3.Point3D() : new s3.Point3D(0, 0, outline.Points.Min(point => point.Position[2]));
        }

        /// <summary>
        /// The definition of one box type of a system; its filters are those of the system's filter library entries.
        /// </summary>
        public static ElementDefinition FromBoxType(eaba.ArrayTypeDefinition boxType, eaba.SystemContent content)
        {
            var outputs = boxType.Inputs.Select(input => new OutputSlot(input.Name)).ToList();
            var configurations = new Dictionary<string, InputConfiguration>();
            foreach (eaba.NodeConnection connection in boxType.Connections)
            {
                var inputs = connection.Slots.Select(slot => new InputDefinition(slot.Target, Filters(content, slot.EntryName),
                    outputs.Where(output => slot.GetInputNames().Contains(output.Name)).ToList())).ToList();
                configurations[connection.Name] = new InputConfiguration(connection.Name, connection.Name, inputs);
            }
            return new ElementDefinition(boxType.Name, boxType.Title, boxType.Mesh, outputs, configurations) { HorizontalAngle = boxType.Coverage[0] };
        }

        private static IDictionary<string, InputFilter> Filters(eaba.SystemContent content, string entryName)
        {
            eaba.LibraryEntry entry = content.LibraryEntries.Find(entryName);
            return entry == null ? new Dictionary<string, InputFilter>()
                : entry.Parameters.ToDictionary(part => part.Name, part => new InputFilter(part.Name, part.Title, new Dictionary<string, s4si.TransferFunction>
                    { { part.Name, new SignalProcS3ToS4Converter().Convert(new ExtractTransferFunctionFromGenericFilterBank().Extract(part.FilterBank)) } }));
        }

        public string Name { get; }

        public string Description { get; }

        public eaba.Mesh Outline { get; }

        public IList<OutputSlot> Outputs { get; }

        public IDictionary<string, InputConfiguration> InputConfigurations { get; }

        /// <summary>
        /// Where the element's own frame starts (its top rigging point).
        /// </summary>
        public s3.Point3D Origin { get; } = new s3.Point3D();

        /// <summary>
        /// Where the next element of an array hangs: below the origin, at the lowest point of the outline.
        /// </summary>
        public s3.Point3D EndPoint { get; }

        /// <summary>
        /// The horizontal opening (coverage) angle in degrees; 0 when the system gives none.
        /// </summary>
        public double HorizontalAngle { get; set; }

        public bool IsVisible { get; set; } = true;
    }
}
