using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace s4sogll
{
    /// <summary>
    /// One element (box) of a loudspeaker project: what it is (Definition), how it is fed (FilterBank), where it
    /// hangs, how it is splayed against the element above it and its level. Views follow it through Changed (what changed) and PropertyChanged.
    /// </summary>
    public class TimedSample : INotifyPropertyChanged
    {
        private double splayAngleRad;
        private s3.Point3D position = new s3.Point3D();
        private s3.Point3D orientation = new s3.Point3D();

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action<SampleChange> Changed;

        private static long lastTime;
        private double level;

        public TimedSample()
        {
            Time = System.Threading.Interlocked.Increment(ref lastTime);
        }

        public TimedSample(ElementDefinition definition)
            : this()
        {
            Definition = definition;
            FilterBank = new SampleFilterBank(definition.InputConfigurations.Values.FirstOrDefault(), () =>
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FilterBank)));
                Changed?.Invoke(SampleChange.boli);
            });
        }

        /// <summary>
        /// The box type the element is made of; null for an element built without one.
        /// </summary>
        public ElementDefinition Definition { get; }

        public SampleFilterBank FilterBank { get; }

        /// <summary>
        /// Where the element hangs, in metres.
        /// </summary>
        public s3.Point3D Position
        {
            get { return position; }
            set
            {
                position = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Position)));
                Changed?.Invoke(SampleChange.bolg);
            }
        }

        /// <summary>
        /// How the element is turned: horizontal, vertical and roll angle, in radians.
        /// </summary>
        public s3.Point3D Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Orientation)));
                Changed?.Invoke(SampleChange.bolh);
            }
        }

        /// <summary>
        /// The splay angles the element can be hung at from the one above, by name, in radians.
        /// </summary>
        public IList<Tuple<string, double>> SplayAngles { get; } = new List<Tuple<string, double>>();

        /// <summary>
        /// The entry of SplayAngles that SplayAngleRad stands at, or null when it stands at none.
        /// </summary>
        public Tuple<string, double> SelectedSplayAngle => SplayAngles.FirstOrDefault(entry => entry.Item2 == splayAngleRad);

        /// <summary>
        /// The splay angle to the element above, in radians; setting it moves the element.
        /// </summary>
        public double SplayAngleRad
        {
            get { return splayAngleRad; }
            set
            {
                if (splayAngleRad == value)
                    return;
                splayAngleRad = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SplayAngleRad)));
                Changed?.Invoke(SampleChange.bolh);
            }
        }

        /// <summary>
        /// When the element was made, as a count that rises with each one: elements made in hanging order sort in it.
        /// </summary>
        public long Time { get; }

        /// <summary>
        /// The element's level, in dB.
        /// </summary>
        public double Level
        {
            get { return level; }
            set
            {
                level = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Level)));
            }
        }

        /// <summary>
        /// A new element like this one: same definition, input configuration and filters, place, splay and level.
        /// </summary>
        public TimedSample Copy()
        {
            var copy = Definition == null ? new TimedSample() : new TimedSample(Definition);
            copy.position = position.Clone();
            copy.orientation = orientation.Clone();
            foreach (Tuple<string, double> splayAngle in SplayAngles)
                copy.SplayAngles.Add(splayAngle);
            copy.splayAngleRad = splayAngleRad;
            copy.level = level;
            copy.FilterBank?.CopyFrom(FilterBank);
            return copy;
        }

        /// <summary>
        /// The change that moves the element to <paramref name="position"/> (applied to the project's ObjectExtent).
        /// </summary>
        public S4.Core.Data.Objects.Record WithPosition(s3.Point3D position)
        {
            return new S4.Core.Data.Objects.Record(extent => Position = position);
        }

        /// <summary>
        /// The change that sets the element's level, in dB (applied to the project's ObjectExtent).
        /// </summary>
        public S4.Core.Data.Objects.Record WithLevel(double level)
        {
            return new S4.Core.Data.Objects.Record(extent => Level = level);
        }

        /// <summary>
        /// The change that splays the element at one of its SplayAngles (applied to the project's ObjectExtent).
        /// </summary>
        public S4.Core.Data.Objects.Record WithSplayAngle(Tuple<string, double> splayAngle)
        {
            return new S4.Core.Data.Objects.Record(extent => SplayAngleRad = splayAngle.Item2);
        }
    }
}
