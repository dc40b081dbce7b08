/*
 * Keeps a curve on a chosen sampled scale and subtracts it, resampled, from the output the base
 * class provides. Its saved block has the same layout as ResponseFilter's but writes a score of 1.
 * Read accepts versions 0 and 1, and a version 0 FrequencyResponse is converted into the curve.
 */
namespace s3
{
public class ResponseGenerator : FilterBase
{
    private ShortSignal curve;
    public ResponseGenerator()
    {
        this.Initialize(LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric));
    }
    /// <summary>
    /// The curve starts on the given scale; the parameterless constructor uses the metric log scale
    /// instead.
    /// </summary>
    public ResponseGenerator(SampledScale scale)
    {
        Initialize(scale);
    }
    private void Initialize(SampledScale scale)
    {
        this.curve = new ShortSignal(scale);
    }
    public ResponseGenerator Duplicate()
    {
        // The copy is built with the parameterless constructor, so its initial metric curve is
        // discarded when the deep copy of this curve is assigned.
        ResponseGenerator copy = new ResponseGenerator();
        CopyTo(copy);
        copy.Curve = curve.Duplicate();
        return copy;
    }
    public ShortSignal Curve { get { return curve; } set { curve = value; } }
    public override FilterKind Kind { get { return FilterKind.ThirdOctaveSpectrum; } }
    public override ShortSignal ComputeOutput(SampledScale scale)
    {
        ShortSignal output = CreateOutput(scale);
        if (this.IsBypassed)
        {
            return output;
        }
        ShortSignal response = curve.Resample(scale);
        output.Subtract(response);
        return output;
    }
    public override bool IsPassing(bool strict)
    {
        // Accepted and Deferred settle the answer at once. Otherwise the curve needs zero delay
        // and every magnitude and phase exactly zero.
        IsUnityFilterBaseReturn result = Classify(strict);
        if (result == IsUnityFilterBaseReturn.Accepted)
        {
            return true;
        }
        if (result == IsUnityFilterBaseReturn.Deferred)
        {
            return false;
        }
        SampledScale scale;
        double[] magnitudes;
        double[] phases;
        double delay;
        curve.ExtractCartesian(out scale, out magnitudes, out phases, out delay);
        if (delay != 0)
        {
            return false;
        }
        for (int i = 0; i < magnitudes.Length; i++)
        {
            if (magnitudes[i] != 0)
            {
                return false;
            }
            if (phases[i] != 0)
            {
                return false;
            }
        }
        return true;
    }
    public override int Read(IBinaryReader reader)
    {
        long start = reader.GetPosition();
        int length = reader.ReadInt32();
        // A non-positive length, or a version outside 0..1, returns -1 straight away without
        // seeking to the block end.
        if (length <= 0)
        {
            return -1;
        }
        short version = reader.ReadInt16();
        if (version < 0 || version > 1)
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
            if (version == 0)
            {
                FrequencyResponse legacy = new FrequencyResponse(LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric));
                if (legacy.Read(reader) != 0)
                {
                    reader.SetPosition(start + length);
                    return -1;
                }
                curve = new ShortSignal(legacy);
            }
            else
            {
                // Version 1 reads into the existing curve object instead of replacing it, so the
                // curve must not be null here.
                if (curve.Read(reader) != 0)
                {
                    reader.SetPosition(start + length);
                    return -1;
                }
            }
        }
        reader.SetPosition(start + length);
        return 0;
    }
    public override void Write(IBinaryWriter writer)
    {
        BlockLengthPatcher block = new BlockLengthPatcher(writer);
        block.BeginBlock();
        short version = 1;
        writer.WriteInt16(version);
        // A non-negative score makes Read parse the body. This class writes 1, while
        // ResponseFilter writes 0.
        short score = 1;
        writer.WriteInt16(score);
        WriteFields(writer);
        curve.Write(writer);
        block.EndBlock();
    }
    public override object GetObject()
    {
        return Duplicate();
    }
}
}
