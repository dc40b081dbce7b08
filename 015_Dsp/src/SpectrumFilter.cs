/*
 * A filter defined by a FilterDesign. Its output is the design's response, evaluated at each band
 * centre of the requested scale, subtracted from the output the base class provides. It is saved
 * as a block with a length prefix, and only version 0 is read. Its pass test defers to the design.
 */
using System;
namespace s3
{
public class SpectrumFilter : FilterBase, INamedElement, INamed, IBinarySerializable, IReadable, IWritable, IObjectProvider
{
    private FilterDesign design;
    public SpectrumFilter()
    {
        this.design = new FilterDesign();
    }
    public SpectrumFilter Duplicate()
    {
        SpectrumFilter copy = new SpectrumFilter();
        this.CopyTo(copy);
        // Clone gives the copy its own design object rather than sharing this one.
        copy.Buffer = this.design.Clone();
        return copy;
    }
    public FilterDesign Buffer
    {
        get { return this.design; }
        set { this.design = value; }
    }
    public override FilterKind Kind { get { return FilterKind.IirFilter; } }
    public override ShortSignal ComputeOutput(SampledScale scale)
    {
        ShortSignal output = CreateOutput(scale);
        if (this.IsBypassed)
        {
            return output;
        }
        // Evaluates at the exact band centres, not at nominal frequencies.
        double[] frequencies = new double[scale.BandCount];
        for (int i = 0; i < frequencies.Length; i++)
        {
            frequencies[i] = scale.FrequencyOfBand(i);
        }
        Complex[] response;
        this.design.ComputeFilter(frequencies, out response);
        double[] magnitudes = new double[frequencies.Length];
        double[] phases = new double[frequencies.Length];
        // Each band's response becomes decibels and phase, and these are wrapped in a zero-delay
        // signal.
        for (int i = 0; i < frequencies.Length; i++)
        {
            magnitudes[i] = response[i].Decibels;
            phases[i] = response[i].Phase;
        }
        // Uses duplicates of the scale so the response signal does not share the caller's scale
        // object.
        ShortSignal filterResponse = new ShortSignal(scale.Duplicate());
        filterResponse.AssignCartesian(scale.Duplicate(), magnitudes, phases, 0);
        output.Subtract(filterResponse);
        return output;
    }
    public override bool IsPassing(bool strict)
    {
        IsUnityFilterBaseReturn result = Classify(strict);
        if (result == IsUnityFilterBaseReturn.Accepted)
        {
            return true;
        }
        if (result == IsUnityFilterBaseReturn.Deferred)
        {
            return false;
        }
        // The design's own test runs only when the base classification is undecided.
        return design.IsRippleFree();
    }
    public override int Read(IBinaryReader reader)
    {
        long start = reader.GetPosition();
        int length = reader.ReadInt32();
        if (length <= 0)
        {
            return -1;
        }
        short version = reader.ReadInt16();
        // Only version 0 is accepted. Any other version returns -1 before any seek.
        if (version < 0 || version > 0)
        {
            return -1;
        }
        short score = reader.ReadInt16();
        if (score >= 0)
        {
            if (ReadFields(reader) != 0)
            {
                reader.SetPosition(start + length);
                return -1;
            }
            if (design.Read(reader) != 0)
            {
                reader.SetPosition(start + length);
                return -1;
            }
        }
        reader.SetPosition(start + length);
        return 0;
    }
    public override void Write(IBinaryWriter writer)
    {
        BlockLengthPatcher block = new BlockLengthPatcher(writer);
        block.BeginBlock();
        short version = 0;
        writer.WriteInt16(version);
        short score = 0;
        writer.WriteInt16(score);
        WriteFields(writer);
        design.Write(writer);
        block.EndBlock();
    }
    public override object GetObject()
    {
        return Duplicate();
    }
}
}
