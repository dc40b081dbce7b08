using System.Collections.Generic;
using System.Linq;
using S4.Core;
using S4.Core.Data.Objects;

namespace s4sogll
{
    /// <summary>
    /// What a loudspeaker project (a loudspeaker, a cluster or a line array) is made of, read from its objects:
    /// its elements in hanging order (Sample, the first; Elements), its height and, for an array, its layout.
    /// Changes to it are handed out as Records for the project's ObjectExtent to apply (With...).
    /// </summary>
    public class ProjectDefinition
    {
        private readonly Channel project;

        public ProjectDefinition(Channel project)
        {
            this.project = project;
            Layout = new ArrayLayout(this, new Rigging());
            ObservableStore<TimedSample> elements = project.Parameters.GetCollection<TimedSample>();
            elements.ItemsAdded += added => EventRaiser.Raise(OutputsChanged);
            elements.ItemsRemoved += removed => EventRaiser.Raise(OutputsChanged);
        }

        /// <summary>
        /// Raised when elements come or go, and so the outputs GetOutputs lists.
        /// </summary>
        public event System.Action OutputsChanged;

        /// <summary>
        /// The outputs of each element, in hanging order (none for an element without a definition).
        /// </summary>
        public IList<IList<OutputSlot>> GetOutputs()
        {
            return Elements.Select(element => element.Definition == null ? new List<OutputSlot>() : element.Definition.Outputs).ToList();
        }

        /// <summary>
        /// Puts copies of this project's placement and elements into <paramref name="copy"/>, a project on a copy of its file.
        /// </summary>
        internal Channel CopyTo(Channel copy)
        {
            SourcePlacement placement = Placement;
            var objects = new List<object>();
            if (placement != null)
                objects.Add(new SourcePlacement { Position = placement.Position.Clone(), Orientation = placement.Orientation.Clone() });
            objects.AddRange(Elements.Select(element => element.Copy()));
            copy.Parameters.Add(objects.ToArray());
            return copy;
        }

        /// <summary>
        /// Puts a placement and one element per box type named in <paramref name="boxTypes"/> into the project,
        /// each hung at the end point of the one before; names the system does not hold are left out.
        /// </summary>
        public static void Fill(Channel project, eaba.License system, IEnumerable<string> boxTypes)
        {
            var objects = new List<object> { new SourcePlacement() };
            var position = new s3.Point3D();
            foreach (eaba.ArrayTypeDefinition boxType in boxTypes.Select(system.Content.ArrayTypes.Find).Where(boxType => boxType != null))
            {
                var element = new TimedSample(ElementDefinition.FromBoxType(boxType, system.Content)) { Position = position };
                position = position + element.Definition.EndPoint;
                objects.Add(element);
            }
            project.Parameters.Add(objects.ToArray());
        }

        public IList<TimedSample> Elements => project.Parameters.GetCollection<TimedSample>().GetItems();

        public int ElementCount => Elements.Count;

        /// <summary>
        /// The first (for a loudspeaker the only) element; null when the project holds none.
        /// </summary>
        public TimedSample Sample => Elements.FirstOrDefault();

        /// <summary>
        /// From the lowest to the highest point of the elements' outlines, where they hang, in metres.
        /// </summary>
        public double Height
        {
            get
            {
                var heights = Elements.Where(element => element.Definition != null)
                    .SelectMany(element => element.Definition.Outline.Points.Select(point => element.Position[2] + point.Position[2])).ToList();
                return heights.Count == 0 ? 0d : heights.Max() - heights.Min();
            }
        }

        public ArrayLayout Layout { get; }

        /// <summary>
        /// The splay angle of the element at <paramref name="index"/> to the one above, in radians.
        /// </summary>
        public double GetSplayAngle(int index)
        {
            return Elements[index].SplayAngleRad;
        }

        internal SourcePlacement Placement => project.Parameters.GetCollection<SourcePlacement>().GetItems().FirstOrDefault();

        public Record WithPosition(s3.Point3D position)
        {
            return new Record(extent => Place(extent).Position = position);
        }

        public Record WithOrientation(s3.Vector3 orientation)
        {
            return new Record(extent => Place(extent).Orientation = new s3.Point3D(orientation[0], orientation[1], orientation[2]));
        }

        /// <summary>
        /// The change that hangs a new element named <paramref name="name"/> (a box of no system type: no outline, outputs
        /// or inputs) at <paramref name="position"/>, turned by <paramref name="orientation"/> (radians), with its splay
        /// angle (radians) and level (dB).
        /// </summary>
        public Record WithElement(string name, s3.Point3D position, s3.Vector3 orientation, double splayAngleRad, double level)
        {
            var element = new TimedSample(new ElementDefinition(name, "", new eaba.Mesh(), new List<OutputSlot>(), new Dictionary<string, InputConfiguration>()))
            {
                Position = position,
                Orientation = new s3.Point3D(orientation[0], orientation[1], orientation[2]),
                SplayAngleRad = splayAngleRad,
                Level = level,
            };
            return new Record(extent => extent.Add(element));
        }

        /// <summary>
        /// The change that hangs one element per entry of <paramref name="splayAngles"/> (elements past them go, the
        /// missing ones are hung below the last like it), each able to splay from the one above at its entry's angles
        /// (by name, radians) and splayed at the one of <paramref name="splay"/> at its index, turned and hung so: the
        /// first at the end point of the frame, the first of <paramref name="ends"/>, each other at that of the box above,
        /// the next one (end points as the rigging model gives them: X forward, Z up); on a <paramref name="stacked"/> frame
        /// each stands instead on the one below (the first on the frame's end) by its own end point, tilted up by its splay.
        /// </summary>
        public Record WithSplay(IList<IList<System.Tuple<string, double>>> splayAngles, IList<double> splay, IList<s3.Point3D> ends, bool stacked)
        {
            return new Record(extent =>
            {
                extent.Remove(Elements.Skip(splayAngles.Count).ToArray());
                for (int i = ElementCount; i < splayAngles.Count && i > 0; i++)
                {
                    TimedSample above = Elements[i - 1];
                    TimedSample element = above.Copy();
                    element.Position = above.Position + above.Definition.EndPoint;
                    extent.Add(element);
                }
                for (int i = 0; i < ElementCount; i++)
                {
                    Elements[i].SplayAngles.Clear();
                    foreach (System.Tuple<string, double> angle in splayAngles[i])
                        Elements[i].SplayAngles.Add(angle);
                    Elements[i].SplayAngleRad = splay[i];
                    // Tilted down by its splay from the one above (vertical angle, radians), it hangs at that one's end
                    // point turned by that one's tilt about the side axis, as SpeakerElement.End turns it (X here; the
                    // program's front is -Y here); stacked, tilted up by its splay from the one below, it stands on that one
                    // by its own end point turned by its own tilt, as LinearArrayModel.Clear builds a stack.
                    s3.Point3D tilt = i == 0 ? new s3.Point3D() : Elements[i - 1].Orientation;
                    double vertical = stacked ? tilt[1] + splay[i] : tilt[1] - splay[i];
                    double turn = stacked ? vertical : tilt[1];
                    s3.Point3D end = stacked ? ends[i + 1] : ends[i], step = new s3.Point3D(0, end[2] * System.Math.Sin(turn) - end[0] * System.Math.Cos(turn), end[2] * System.Math.Cos(turn) + end[0] * System.Math.Sin(turn));
                    Elements[i].Position = stacked ? (i == 0 ? new s3.Point3D(0, -ends[0][0], ends[0][2]) : Elements[i - 1].Position) - step : (i == 0 ? new s3.Point3D() : Elements[i - 1].Position) + step;
                    Elements[i].Orientation = new s3.Point3D(tilt[0], vertical, tilt[2]);
                }
            });
        }

        /// <summary>
        /// The change that takes the element now at <paramref name="index"/> out of the project.
        /// </summary>
        public Record WithoutElement(int index)
        {
            TimedSample element = Elements[index];
            return new Record(extent => extent.Remove(element));
        }

        /// <summary>
        /// The change that makes <paramref name="configuration"/> (a GLL configuration file) the project's file; each
        /// element takes the input configuration and filters of its box there (its Element line), as far as it offers them.
        /// </summary>
        public Record WithConfiguration(byte[] configuration)
        {
            return new Record(extent =>
            {
                project.Data = configuration;
                var document = new S3.SystemDocument();
                document.Load(configuration);
                var boxes = new eaba.Preset();
                boxes.Read(document);
                for (int i = 0; i < boxes.Elements.Count && i < ElementCount; i++)
                {
                    SampleFilterBank bank = Elements[i].FilterBank;
                    if (Elements[i].Definition == null || !Elements[i].Definition.InputConfigurations.TryGetValue(boxes.Elements[i].ConfigurationName, out InputConfiguration inputs))
                        continue;
                    if (bank.Configuration != inputs)
                        extent.Apply(bank.ChangeTo(inputs));
                    // A box line holds, at each input of the box, the filter of the input configuration's input that feeds it.
                    foreach (SampleFilterSet set in bank.Sets)
                    {
                        int input = Elements[i].Definition.Outputs.Select(output => output.Name).ToList().IndexOf(set.Input.Name);
                        if (input >= 0 && input < boxes.Elements[i].GetInputCount() && set.Input.Filters.TryGetValue(boxes.Elements[i].GetInput(input), out InputFilter filter) && filter != set.Filter.Selected)
                            extent.Apply(set.Filter.ChangeTo(filter));
                    }
                }
            });
        }

        private static SourcePlacement Place(ObjectExtent extent)
        {
            SourcePlacement placement = extent.GetCollection<SourcePlacement>().GetItems().FirstOrDefault();
            if (placement == null)
            {
                placement = new SourcePlacement();
                extent.Add(placement);
            }
            return placement;
        }
    }
}
