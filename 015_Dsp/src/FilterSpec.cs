/*
 * Holds a phase-handling mode together with two waveforms, one for magnitude and one for phase,
 * each with its own sample format and the same length. ApplyPhaseMode rewrites the phase waveform
 * according to the mode, and CopyTo and Clone produce copies holding cloned waveforms. Write and
 * Read store the two waveforms, magnitude first, inside one length-prefixed block with version and
 * revision fields.
 */
namespace s3
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using SA = System.Array;
    using T = System.Type;
    using RT = System.Runtime.Serialization;

    public class FilterSpec : IWritable, IReadable, IObjectProvider
    {
        public enum PhaseMode
        {
            None,

            Shift,

            Invert,
        }

        /// <summary>
        /// Selects how ApplyPhaseMode alters the phase values.
        /// </summary>
        private PhaseMode mode;

        private Waveform magnitude;

        private Waveform phase;

        /// <summary>
        /// Default constructor just used for copying objects.
        /// </summary>
        private FilterSpec()
        {
        }

        public FilterSpec(FilterSpec.PhaseMode mode, Waveform.SampleFormat magnitudeFormat, Waveform.SampleFormat phaseFormat, int count)
        {
            Initialize(mode, magnitudeFormat, phaseFormat, count);
        }

        public void Initialize(FilterSpec.PhaseMode mode, Waveform.SampleFormat magnitudeFormat, Waveform.SampleFormat phaseFormat, int count)
        {
            this.mode = mode;
            // Both waveforms get the same count, so magnitude and phase index the same elements.
            this.magnitude = new Waveform(magnitudeFormat, count);
            this.phase = new Waveform(phaseFormat, count);
        }

        public void CopyTo(FilterSpec target)
        {
            // The target receives the results of Clone on each waveform, not these instances.
            target.Mode = this.mode;
            target.First = this.magnitude.Clone();
            target.Second = this.phase.Clone();
        }

        public FilterSpec Clone()
        {
            // The private constructor leaves both waveforms null until CopyTo assigns them.
            FilterSpec copy = new FilterSpec();
            this.CopyTo(copy);
            return copy;
        }

        public PhaseMode Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
            }
        }

        public Waveform First
        {
            get
            {
                return this.magnitude;
            }
            set
            {
                this.magnitude = value;
            }
        }

        public Waveform Second
        {
            get
            {
                return this.phase;
            }
            set
            {
                this.phase = value;
            }
        }

        public void ApplyPhaseMode()
        {
            double[] values;
            // Phase values are pulled into an array, changed there, and written back with
            // SetSamples below.
            this.phase.ToArray(out values);

            // Modify second variable; invert rotation or phase.
            switch (mode)
            {
                // None and Shift take the same branch: each phase gets pi added, so 0.5 becomes
                // about 3.6416.
                case PhaseMode.None:
                case PhaseMode.Shift:
                    // adjust phase of each element by pi
                    for (int index = 0; index < values.Length; index++)
                        values[index] = values[index] + System.Math.PI;
                    break;

                // Invert negates each phase, so 0.5 becomes -0.5.
                case PhaseMode.Invert:
                    for (int index = 0; index < values.Length; index++)
                        values[index] = -values[index];

                    break;
            }

            this.phase.SetSamples(values);
        }

        public void Write(IBinaryWriter writer)
        {
            // BlockLengthPatcher brackets the block so its length field can be filled in once both
            // waveforms are written; version and revision are both written as 0.
            BlockLengthPatcher patcher = new BlockLengthPatcher(writer);
            patcher.BeginBlock();
            short version = ((short)(0));
            writer.WriteInt16(version);
            short revision = ((short)(0));
            writer.WriteInt16(revision);
            magnitude.Write(writer);
            phase.Write(writer);
            patcher.EndBlock();
        }

        public int Read(IBinaryReader reader)
        {
            // start is taken before the length field, so start + length is the block end that
            // every later exit seeks to; a non-positive length returns -1 without seeking.
            long start = reader.GetPosition();
            int length = reader.ReadInt32();
            if (length <= 0)
            {
                return -1;
            }
            short version = (reader.ReadInt16());
            // Only version 0 is accepted; any other value skips the block and returns -1.
            if (((version < 0)
                        || (version > 0)))
            {
                reader.SetPosition((start + length));
                return -1;
            }
            short revision = (reader.ReadInt16());
            // A negative revision skips both waveforms and still returns 0. Reading into magnitude
            // and phase needs both to exist already, as they do after the public constructor or
            // Initialize.
            if ((revision >= 0))
            {
                if ((this.magnitude.Read(reader) != 0))
                {
                    reader.SetPosition((start + length));
                    return -1;
                }
                if ((this.phase.Read(reader) != 0))
                {
                    reader.SetPosition((start + length));
                    return -1;
                }
            }
            reader.SetPosition((start + length));
            return 0;
        }

        object IObjectProvider.GetObject()
        {
            return Clone();
        }
    }
}
