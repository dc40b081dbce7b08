/*
 * Pairs a storage kind, linear or decibel, with the Waveform that holds the samples, and reads and
 * writes that waveform in a versioned, length-prefixed block. ResponseCore owns one of these and
 * switches its conversions on Kind.
 */
namespace s3
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using SA = System.Array;
    using T = System.Type;
    using RT = System.Runtime.Serialization;

    public class ScaleSpec : IWritable, IReadable, IObjectProvider
    {

        public enum ScaleKind
        {
            Linear,

            Decibel,
        }

        private ScaleKind kind;

        /// <summary>
        /// Created in Initialize with the given format and count; CopyTo hands the target the
        /// result of Clone on it.
        /// </summary>
        private Waveform samples;

        /// <summary>
        /// Default constructor just used for copying objects.
        /// </summary>
        private ScaleSpec()
        {
        }

        public ScaleSpec(ScaleSpec.ScaleKind kind, Waveform.SampleFormat format, int count)
        {
            Initialize(kind, format, count);
        }

        public void Initialize(ScaleSpec.ScaleKind kind, Waveform.SampleFormat format, int count)
        {
            this.kind = kind;
            this.samples = new Waveform(format, count);
        }

        public void CopyTo(ScaleSpec target)
        {
            target.Kind = this.kind;
            target.Samples = this.samples.Clone();
        }

        public ScaleSpec Clone()
        {
            // The private constructor leaves samples null until CopyTo assigns it.
            ScaleSpec copy = new ScaleSpec();
            this.CopyTo(copy);
            return copy;
        }

        /// <summary>
        /// Linear or decibel storage.
        /// </summary>
        public ScaleSpec.ScaleKind Kind
        {
            get
            {
                return this.kind;
            }
            set
            {
                this.kind = value;
            }
        }

        /// <summary>
        /// Stored samples.
        /// </summary>
        public Waveform Samples
        {
            get
            {
                return this.samples;
            }
            set
            {
                this.samples = value;
            }
        }


        public void Write(IBinaryWriter writer)
        {
            BlockLengthPatcher patcher = new BlockLengthPatcher(writer);
            // BlockLengthPatcher brackets the block so its length can be filled in after the
            // samples are written; version and revision are both written as 0.
            patcher.BeginBlock();
            short version = ((short)(0));
            writer.WriteInt16(version);
            short revision = ((short)(0));
            writer.WriteInt16(revision);
            this.samples.Write(writer);
            patcher.EndBlock();
        }

        public int Read(IBinaryReader reader)
        {
            // start precedes the length field, so start + length is the block end every later exit
            // seeks to; a non-positive length returns -1 without seeking.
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
            // The revision test and the read share one condition: a negative revision skips the
            // samples and returns 0, while a failed read returns -1 after seeking to the block
            // end. Reading needs samples to exist.
            if ((revision >= 0)
                        && (this.samples.Read(reader) != 0))
            {
                reader.SetPosition((start + length));
                return -1;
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
