using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
  /// <summary>
  /// Histogram of arriving energy over integer bin indices; bin i covers the time i * Delay, so
  /// with Delay 0.1 bin 25 sits at 2.5 ms.
  /// </summary>
  class EnergyHistogram
  {
    public EnergyHistogram()
      : this(0.1f)
    {

    }

    public EnergyHistogram(float delayResolution)
    {
      Delay = delayResolution;
      Start = 0;
      Stop = 0;
      StartTime = 0;
      StopTime = 0;
      Offset = 0;
      UnderflowEnergy = 0;
      OverflowEnergy = 0;
      Attenuation = 0;
      BinCount = 0;
      Bins = new SortedDictionary<int, float>();
      Lock = null;
    }

    /// <summary>
    /// Copies the window and metadata from the old histogram, then rebins its energy into the given
    /// start..stop range at the new resolution.
    /// </summary>
    public EnergyHistogram(float delayResolution, int start, int stop, EnergyHistogram histogramDataOld)
      : this(delayResolution)
    {
      this.StartTime = histogramDataOld.StartTime;
      this.StopTime = histogramDataOld.StopTime;
      this.Offset = histogramDataOld.Offset;
      this.Attenuation = histogramDataOld.Attenuation;
      this.BinCount = histogramDataOld.BinCount;
      this.Start = start;
      this.Stop = stop;
      Pack(histogramDataOld);
    }

    /// <summary>
    /// Gets the delay resolution in milli seconds.
    /// </summary>
    /// <value>
    /// The delay resolution.
    /// </value>
    public float Delay { get; private set; }

    /// <summary>
    /// Gets the start index of the window.
    /// </summary>
    /// <value>
    /// The start.
    /// </value>
    public int Start { get; private set; }

    /// <summary>
    /// Gets the stop index of the window.
    /// </summary>
    /// <value>
    /// The stop.
    /// </value>
    public int Stop { get; private set; }

    /// <summary>
    /// Gets or sets the number of bins.
    /// </summary>
    public int BinCount { get; set; }

    /// <summary>
    /// Gets or sets the start time of the window.
    /// </summary>
    public float StartTime { get; set; }

    /// <summary>
    /// Gets or sets the stop time of the window.
    /// </summary>
    public float StopTime { get; set; }

    /// <summary>
    /// Gets or sets the time offset of the bins.
    /// </summary>
    public float Offset { get; set; }

    /// <summary>
    /// Gets the energy arriving before the window.
    /// </summary>
    public float UnderflowEnergy { get; private set; }

    /// <summary>
    /// Gets the energy arriving after the window.
    /// </summary>
    public float OverflowEnergy { get; private set; }

    /// <summary>
    /// Gets or sets the attenuation.
    /// </summary>
    public float Attenuation { get; set; }

    /// <summary>
    /// Gets the dictionary that holds the energy for each bin index.
    /// </summary>
    /// <value>
    /// The dictionary.
    /// </value>
    public SortedDictionary<int, float> Bins { get; private set; }

    /// <summary>
    /// Gets the lock object.
    /// </summary>
    /// <value>
    /// The lock.
    /// </value>
    public object Lock { get; private set; }

    /// <summary>
    /// Gets the share of the whole energy that lies in the bins, between the under- and overflow.
    /// </summary>
    public float CoveredFraction
    {
      get
      {
        float inside = Bins.Values.Sum();
        float total = inside + UnderflowEnergy + OverflowEnergy;
        return total > 0 ? inside / total : 0;
      }
    }

    /// <summary>
    /// Rebuilds the bins from StartTime and StopTime; floor and ceiling widen the range, so with
    /// Delay 0.1, 0.25..0.71 gives bins 2..8, all set to zero.
    /// </summary>
    public void InitializeBins()
    {
      if (this.Bins != null)
      {
        this.Bins.Clear();
      }
      else
      {
        this.Bins = new SortedDictionary<int, float>();
      }

      this.Start = (int)Math.Floor((double)(StartTime / Delay));
      this.Stop = (int)Math.Ceiling((double)(StopTime / Delay));

      for (int i = Start; i <= Stop; i++)
      {
        this.Bins.Add(i, 0);
      }
    }

    /// <summary>
    /// Divides every bin in the window by maximum; a zero maximum turns the bins into infinity or
    /// NaN, since float division does not throw.
    /// </summary>
    public void Normalize(float maximum)
    {
      for (int i = Start; i <= Stop; i++)
      {
        Bins[i] /= maximum;
      }
    }

    /// <summary>
    /// Rebins the old histogram at a new resolution, then trims sparse tails. The barriers
    /// int.MaxValue and int.MinValue leave both ends free to be trimmed.
    /// </summary>
    public static EnergyHistogram CreateResampled(float newDelay, float timeStep, EnergyHistogram oldHistogramData)
    {
      EnergyHistogram newHistogramData = new EnergyHistogram(newDelay);
      newHistogramData.StartTime = oldHistogramData.StartTime;
      newHistogramData.StopTime = oldHistogramData.StopTime;
      newHistogramData.Offset = oldHistogramData.Offset;
      newHistogramData.Attenuation = oldHistogramData.Attenuation;
      newHistogramData.BinCount = oldHistogramData.BinCount;
      // Converts the old bin indices to time and back; 10 bins of 0.1 ms at a new Delay of 0.5
      // gives 1.0 / 0.5, which is 2.
      newHistogramData.Start = (int)Math.Floor((double)(oldHistogramData.Start * oldHistogramData.Delay / newDelay));
      newHistogramData.Stop = (int)Math.Ceiling((double)(oldHistogramData.Stop * oldHistogramData.Delay / newDelay));
      newHistogramData.Pack(oldHistogramData);
      newHistogramData.Nuke(timeStep, int.MaxValue, int.MinValue);
      return newHistogramData;
    }

    /// <summary>
    /// Rebuilds the histogram relative to time zero by removing Offset, and widens the window to at
    /// least -windowEnd..windowEnd.
    /// </summary>
    public static EnergyHistogram CreateClipped(
      float newDelay,
      float timeStep,
      EnergyHistogram oldHistogramData,
      float windowEnd)
    {
      EnergyHistogram newHistogramData = new EnergyHistogram(newDelay);
      newHistogramData.Offset = 0;
      newHistogramData.StartTime = oldHistogramData.StartTime - oldHistogramData.Offset;
      newHistogramData.StopTime = oldHistogramData.StopTime - oldHistogramData.Offset;
      newHistogramData.Attenuation = oldHistogramData.Attenuation;
      newHistogramData.BinCount = oldHistogramData.BinCount;
      newHistogramData.UnderflowEnergy = oldHistogramData.UnderflowEnergy;
      newHistogramData.OverflowEnergy = oldHistogramData.OverflowEnergy;
      newHistogramData.StartTime = Math.Min(-windowEnd, newHistogramData.StartTime);
      newHistogramData.StopTime = Math.Max(windowEnd, newHistogramData.StopTime);
      newHistogramData.Start = (int)Math.Floor((double)(newHistogramData.StartTime / newDelay));
      newHistogramData.Stop = (int)Math.Ceiling((double)(newHistogramData.StopTime / newDelay));
      newHistogramData.Bins = new SortedDictionary<int, float>();
      for (int i = newHistogramData.Start; i <= newHistogramData.Stop; i++)
      {
        newHistogramData.Bins.Add(i, 0); // init for all values
      }
      for (int i = oldHistogramData.Start; i <= oldHistogramData.Stop; i++)
      {
        // Shifting by the old Offset moves every energy value to a time relative to zero before it
        // is rounded to the nearest new bin.
        int index = (int)Math.Round((double)((i * oldHistogramData.Delay - oldHistogramData.Offset) / newHistogramData.Delay));
        if (index < newHistogramData.Start)
          newHistogramData.UnderflowEnergy += oldHistogramData.Bins[i];
        else if (index > newHistogramData.Stop)
          newHistogramData.OverflowEnergy += oldHistogramData.Bins[i];
        else
          newHistogramData.Bins[index] += oldHistogramData.Bins[i];
      }
      // The barriers keep the trimming from cutting into the bins inside -windowEnd..windowEnd.
      newHistogramData.Nuke(timeStep, (int)Math.Ceiling((double)(-windowEnd / newDelay)), (int)Math.Floor((double)(windowEnd / newDelay)));
      return newHistogramData;
    }

    /// <summary>
    /// Carries the old under- and overflow over, then sums the old bins into the nearest new bins;
    /// energy that lands outside Start..Stop goes to the under- or overflow totals, so the total
    /// energy is kept.
    /// </summary>
    private void Pack(EnergyHistogram oldHistogramData)
    {
      this.Bins.Clear();
      this.UnderflowEnergy = oldHistogramData.UnderflowEnergy;
      this.OverflowEnergy = oldHistogramData.OverflowEnergy;
      for (int i = Start; i <= Stop; i++)
      {
        this.Bins.Add(i, 0);
      }
      for (int i = oldHistogramData.Start; i <= oldHistogramData.Stop; i++)
      {
        int index = (int)Math.Round((double)(i * oldHistogramData.Delay / this.Delay));
        if (index < this.Start)
          UnderflowEnergy += oldHistogramData.Bins[i];
        else if (index > this.Stop)
          OverflowEnergy += oldHistogramData.Bins[i];
        else
          this.Bins[index] += oldHistogramData.Bins[i];
      }
    }

    /// <summary>
    /// Nukes the specified energy percentage.
    /// </summary>
    /// <param name="energyPercentage">The energy percentage.</param>
    private void Nuke(float energyPercentage, int leftBarrier, int rightBarrier)
    {
      int newStart = Start;
      int newStop = Stop;
      // get the remaining indices
      float partialEnergy = 0;
      // Only the first bin whose running sum passes the threshold stops the advance, so newStart
      // points at it and that bin is kept.
      for (int i = Start; i < Math.Min(leftBarrier, Stop); i++)
      {
        partialEnergy += Bins[i];
        if (partialEnergy > energyPercentage)
          break;
        newStart = i + 1;
      }
      partialEnergy = 0;
      for (int i = Stop; i > Math.Max(newStart, rightBarrier); i--)
      {
        partialEnergy += Bins[i];
        if (partialEnergy > energyPercentage)
          break;
        newStop = i - 1;
      }
      // snip in the beginning
      for (int i = Start; i < newStart; i++)
      {
        UnderflowEnergy += Bins[i];
        Bins.Remove(i);
      }
      // and in the end
      for (int i = Stop; i > newStop; i--)
      {
        OverflowEnergy += Bins[i];
        Bins.Remove(i);
      }

      // Start and Stop are updated only after the removal loops, because those loops walk the old
      // bounds.
      Start = newStart;
      Stop = newStop;
    }
  }
}
