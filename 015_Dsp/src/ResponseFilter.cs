/*
 * A filter whose response is a stored curve. Its output is the curve, resampled, subtracted from
 * the output the base class provides. It is saved as a versioned block with a length prefix.
 * Version 0 blocks hold an older FrequencyResponse that is converted on load, and Write always
 * produces version 1.
 */
namespace s3
{
public class ResponseFilter : FilterBase, INamedElement, INamed, IBinarySerializable, IReadable, IWritable, IObjectProvider
{
    private ShortSignal curve;
    public ResponseFilter()
    {
        curve = new ShortSignal(LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric));
    }
    public ResponseFilter Duplicate()
    {
        // The new instance's constructor curve is replaced by a deep copy after CopyTo has copied
        // the base fields.
        ResponseFilter copy = new ResponseFilter();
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
        // Resamples the stored curve onto the requested scale, so the curve can keep its own
        // resolution.
        ShortSignal response = curve.Resample(scale);
        output.Subtract(response);
        return output;
    }
    public override bool IsPassing(bool strict)
    {
        // The base classification decides first. Only an undecided result goes on to the curve,
        // which passes only when its delay and every magnitude and phase are exactly zero.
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
        // start is taken before the length field, so start+length counts the length field itself,
        // and seeking there skips any trailing bytes. The two early returns below come before any
        // seek and leave the reader just past what was read.
        long start = reader.GetPosition();
        int length = reader.ReadInt32();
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
        // A negative score skips the body, but the reader still seeks to the block end and returns
        // 0.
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
        short score = 0;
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
