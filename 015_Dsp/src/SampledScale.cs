/*
 * Extends the octave scale with a fixed band count, giving bands 0..bandCount-1, and adds lookups
 * clamped to that range. Centre and edge frequency arrays are built once for each distinct base
 * frequency, bands-per-octave and count, and kept in two static lists that all instances share.
 * Callers always receive a fresh copy. Read and Write add the band count after the base fields.
 */
using System;
namespace s3
{
public class SampledScale : OctaveScale, IReadable, IWritable
{
    private int bandCount;
    public SampledScale(double baseFrequency, int bandsPerOctave, int bandCount) : base(baseFrequency, bandsPerOctave)
    {
        this.bandCount = bandCount;
    }
    public void CopyTo(SampledScale target)
    {
        base.CopyTo(target);
        target.bandCount = this.bandCount;
    }
    public SampledScale Duplicate()
    {
        return new SampledScale(this.BaseFrequency, this.BandsPerOctave, this.bandCount);
    }
    /// <summary>
    /// Uses the base class's 1e-6 Hz tolerance for the base frequency, but compares the band count
    /// exactly.
    /// </summary>
    public bool MatchesScale(SampledScale other)
    {
        if (!IsSameAs(other) || this.bandCount != other.BandCount)
        {
            return false;
        }
        return true;
    }
    public int BandCount { get { return this.bandCount; } }
    public int IndexOfFrequency(double frequency)
    {
        // Rounds to the nearest band, then clamps. With 10 bands, a frequency above the top gives
        // 9 and one below the base gives 0.
        int band = this.BandOfFrequency(frequency);
        return MathUtil.ClampInt(band, 0, bandCount - 1);
    }
    public int ClampedIndexOfFrequency(double value)
    {
        // Clamps the same way, but the input is an octave value passed through NearestBand.
        int band = this.NearestBand(value);
        if (band < 0)
        {
            band = 0;
        }
        else if (band > this.bandCount - 1)
        {
            band = this.bandCount - 1;
        }
        return band;
    }
    public double[] GetCenterFrequencies()
    {
        double[] frequencies = new double[this.bandCount];
        // Linear search of a static cache keyed by exact base frequency, bands per octave and
        // count. Entries are never removed, and the list is locked while searched or appended.
        lock (centerCache)
        {
        for (int i = 0; i < centerCache.Count; i++)
        {
            // The cache key compares the base frequency exactly, unlike the tolerance used in
            // MatchesScale.
            if (centerCache[i].Count == this.bandCount &&
                centerCache[i].BaseFrequency == this.BaseFrequency &&
                centerCache[i].BandsPerOctave == this.BandsPerOctave)
            {
                // Returns a copy, so a caller that changes the result cannot alter the cached
                // values.
                centerCache[i].Values.CopyTo(frequencies, 0);
                return frequencies;
            }
        }
        for (int i = 0; i < this.bandCount; i++)
        {
            frequencies[i] = FrequencyOfBand(i);
        }
        CacheEntry entry;
        entry.BaseFrequency = this.BaseFrequency;
        entry.BandsPerOctave = this.BandsPerOctave;
        entry.Count = this.bandCount;
        entry.Values = new double[frequencies.Length];
        frequencies.CopyTo(entry.Values, 0);
        centerCache.Add(entry);
        return frequencies;
        }
    }
    public double[] GetEdgeFrequencies()
    {
        // Holds bandCount+1 edges: the lower edge of each band, then the upper edge of the last.
        // With 3 bands, these are the lower edges of bands 0, 1 and 2 plus the upper edge of band
        // 2.
        double[] edges = new double[this.bandCount + 1];
        lock (edgeCache)
        {
        for (int i = 0; i < edgeCache.Count; i++)
        {
            if (edgeCache[i].Count == this.bandCount &&
                edgeCache[i].BaseFrequency == this.BaseFrequency &&
                edgeCache[i].BandsPerOctave == this.BandsPerOctave)
            {
                edgeCache[i].Values.CopyTo(edges, 0);
                return edges;
            }
        }
        for (int i = 0; i < this.bandCount; i++)
        {
            edges[i] = LowerEdgeFrequency(i);
        }
        edges[this.bandCount] = UpperEdgeFrequency(bandCount - 1);
        CacheEntry entry;
        entry.BaseFrequency = this.BaseFrequency;
        entry.BandsPerOctave = this.BandsPerOctave;
        entry.Count = this.bandCount;
        entry.Values = new double[edges.Length];
        edges.CopyTo(entry.Values, 0);
        edgeCache.Add(entry);
        return edges;
        }
    }
    /// <summary>
    /// Declared with new, so it hides the base Read rather than overriding it. A call through an
    /// OctaveScale reference runs only the base version and skips bandCount. Calls through
    /// IReadable reach this method because the class lists that interface again.
    /// </summary>
    new public int Read(IBinaryReader reader)
    {
        base.Read(reader);
        this.bandCount = reader.ReadInt32();
        return 0;
    }
    new public void Write(IBinaryWriter writer)
    {
        base.Write(writer);
        writer.WriteInt32(this.bandCount);
    }
    private struct CacheEntry
    {
        public double BaseFrequency;
        public int BandsPerOctave;
        public int Count;
        public double[] Values;
    }
    private static System.Collections.Generic.List<CacheEntry> centerCache =
        new System.Collections.Generic.List<CacheEntry>();
    private static System.Collections.Generic.List<CacheEntry> edgeCache =
        new System.Collections.Generic.List<CacheEntry>();
}
}
