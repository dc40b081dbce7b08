using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

using Charting;
using s4dti;

namespace Licensing
{
  /// <summary>
  /// Manages the value ranges and color spectra of the top-view and side-view charts.
  /// </summary>
  internal class ChartRangeManager : IViewPort, IViewPortOwner
  {
    #region Fields

    private readonly IProjectSettings settings;
    private readonly ColorSpectrum tvStyle;
    private readonly ColorSpectrum svStyle;
    private readonly s4dti.IPaint foregroundColor;
    private float tvMin;
    private float tvMax;
    private float svMin;
    private float svMax;
    private float centerMin;
    private float centerMax;
    private ColorSpectrumLegend tvLabel;
    private ColorSpectrumLegend svLabel;
    private bool dualSpectrum;
    private float center;
    private bool extendMinimum;
    private ViewEventHandler changed;
    private bool tvDirty = true;
    private bool svDirty = true;
    private bool topViewPrimary = true;

    #endregion

    #region Constructors

    public ChartRangeManager(bool empty)
    {
    }
    /// <summary>
    /// Creates a new <see cref="ChartRangeManager"/> instance.
    /// </summary>
    /// <exception cref="ArgumentNullException">If <paramref name="settings"/> or <paramref name="themeManager"/> is <see langword="null"/>.</exception>
    /// <param name="settings">The project settings.</param>
    /// <param name="themeManager">The theme manager to load the colors from.</param>
    public ChartRangeManager(IProjectSettings settings, ThemeManager themeManager)
    {
      if (settings == null)
        throw new ArgumentNullException("appCustomization");
      if (themeManager == null)
        throw new ArgumentNullException("themeManager");
      this.settings = settings;
      foregroundColor = themeManager.GetColor("Charts_ForegroundColor");
      // NaN marks a limit as not set yet. The spectrum code then falls back to the other view's
      // limit, or skips widening when it sees NaN.
      tvMin = float.NaN;
      tvMax = float.NaN;
      svMin = float.NaN;
      svMax = float.NaN;
      tvStyle = new ColorSpectrum();
      svStyle = new ColorSpectrum();
    } 

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets whether the top-view limits take precedence over the side-view limits.
    /// Changing it marks both views as changed.
    /// </summary>
    public bool TopViewPrimary
    {
      get
      {
        return topViewPrimary;
      }
      set
      {
        if (topViewPrimary == value)
          return;
        topViewPrimary = value;
        svDirty = true;
        tvDirty = true;
      }
    }

    /// <summary>
    /// Gets or sets whether the minimum value of the spectrum should
    /// be extended. Changing it marks both views as changed.
    /// </summary>
    public bool ExtendMinimum
    {
      get
      {
        return extendMinimum;
      }
      set
      {
        if (extendMinimum == value)
          return;
        svDirty = true;
        tvDirty = true;
        extendMinimum = value;
      }
    }

    /// <summary>
    /// The label used for the top-view chart.
    /// </summary>
    public ColorSpectrumLegend TopViewLabel
    {
      get
      {
        if (tvLabel == null)
        {
          tvLabel = new ColorSpectrumLegend();
          tvLabel.BackColor = Color.Pink;
          tvLabel.ForeColor = Color.Pink;
          tvLabel.BorderStyle = BorderStyle.FixedSingle;
          tvLabel.FontUnit = new Font(settings.DefaultFont, FontStyle.Bold);
          tvLabel.Unit = "dB";
          // GetTvRange updates the ranges and returns the readonly tvStyle field itself. So the
          // label holds the same instance that later updates pass to CopyTo.
          tvLabel.ColorSpectrum = GetTvRange();
        }
        // This is reapplied on every access, not only when the label is created.
        tvLabel.TextColor = foregroundColor.Color;
        return tvLabel;
      }
    }

    /// <summary>
    /// The label used for the side-view chart.
    /// </summary>
    public ColorSpectrumLegend SideViewLabel
    {
      get
      {
        if (svLabel == null)
        {
          svLabel = new ColorSpectrumLegend();
          svLabel.BackColor = Color.White;
          svLabel.BorderStyle = BorderStyle.FixedSingle;
          svLabel.FontUnit = new Font(settings.DefaultFont, FontStyle.Bold);
          svLabel.Unit = "dB";
          // Unlike the top-view label, this takes svStyle without running UpdateRanges first.
          svLabel.ColorSpectrum = svStyle;
        }
        svLabel.TextColor = foregroundColor.Color;
        return svLabel;
      }
    }

    /// <summary>
    /// Whether the top-view range has a maximum above its minimum.
    /// </summary>
    public bool HasTvData
    {
      get
      {
        // This is also false while either value is NaN, because every comparison with NaN is
        // false.
        return tvStyle.MaxValue > tvStyle.MinValue;
      }
    }

    /// <summary>
    /// Whether the side-view range has a maximum above its minimum.
    /// </summary>
    public bool HasSvData
    {
      get
      {
        return svStyle.MaxValue > svStyle.MinValue;
      }
    }

    /// <summary>
    /// Gets the bottom limit of the primary view.
    /// </summary>
    private float PrimaryMin
    {
      get
      {
        if (!topViewPrimary)
          return svMin;
        return tvMin;
      }
    }

    /// <summary>
    /// Gets the top limit of the primary view.
    /// </summary>
    private float PrimaryMax
    {
      get
      {
        if (!topViewPrimary)
          return svMax;
        return tvMax;
      }
    }

    /// <summary>
    /// Gets the bottom limit of the secondary view.
    /// </summary>
    private float SecondaryMin
    {
      get
      {
        if (!topViewPrimary)
          return tvMin;
        return svMin;
      }
    }

    /// <summary>
    /// Gets the top limit of the secondary view.
    /// </summary>
    private float SecondaryMax
    {
      get
      {
        if (!topViewPrimary)
          return tvMax;
        return svMax;
      }
    } 

    #endregion

    /// <summary>
    /// Occurs when any of its properties is changed.
    /// </summary>
    public event ViewEventHandler Changed
    {
      add
      {
        // Lock-free subscribe. If another thread swapped the delegate between the read and the
        // CompareExchange, the loop retries with the newer value so that neither handler is lost.
        ViewEventHandler current = changed;
        ViewEventHandler original;
        do
        {
          original = current;
          ViewEventHandler combined = (ViewEventHandler)Delegate.Combine(original, value);
          current = Interlocked.CompareExchange(ref changed, combined, original);
        }
        while (current != original);
      }
      remove
      {
        // This uses the same retry loop as add, so a concurrent add or remove is not overwritten.
        ViewEventHandler current = changed;
        ViewEventHandler original;
        do
        {
          original = current;
          ViewEventHandler combined = (ViewEventHandler)Delegate.Remove(original, value);
          current = Interlocked.CompareExchange(ref changed, combined, original);
        }
        while (current != original);
      }
    }

    /// <summary>
    /// Gets the <see cref="ColorSpectrum"/> of the top view.
    /// </summary>
    /// <returns>The up-to-date <see cref="ColorSpectrum"/> of the top view.</returns>
    public ColorSpectrum GetTvRange()
    {
      UpdateRanges();
      return tvStyle;
    }

    /// <summary>
    /// Resets the limits of both views.
    /// </summary>
    public void ResetLimits()
    {
      tvMin = float.NaN;
      tvMax = float.NaN;
      svMin = float.NaN;
      svMax = float.NaN;
    }

    /// <summary>
    /// Triggers the changed event if any view has been changed
    /// </summary>
    public void RaiseChanged(object sender, bool topViewChanged, bool sideViewChanged)
    {
      // Without subscribers the dirty flags stay set, so the next raise still reports them.
      if (changed == null)
          return;
      // The flags are read before UpdateRanges, which clears them, so the event reports what was
      // dirty.
      bool svChanged = svDirty;
      bool tvChanged = tvDirty;
      if (!svChanged && !tvChanged)
          return;
      UpdateRanges();
      changed(this, new ItemState(sender, tvChanged, svChanged));
    }

    /// <summary>
    /// Returns a formatted string from the limits and change flags.
    /// </summary>
    public override String ToString()
    {
      return string.Format("minTV={0}, maxTV={1}, minSV={2}, maxSV={3}, TVdirty={4}, SVdirty={5}", tvMin, tvMax, svMin, svMax, tvDirty, svDirty);
    }

    /// <summary>
    /// Gets a copy of the <see cref="ColorSpectrum"/> of the top view.
    /// </summary>
    /// <returns>A copy of the top-view <see cref="ColorSpectrum"/>.</returns>
    public ColorSpectrum CloneTvRange()
    {
      UpdateRanges();
      ColorSpectrum copy = new ColorSpectrum();
      this.tvStyle.CopyTo(copy);
      return copy;
    }

    /// <summary>
    /// Gets a copy of the <see cref="ColorSpectrum"/> of the side view.
    /// </summary>
    /// <returns>A copy of the side-view <see cref="ColorSpectrum"/>.</returns>
    public ColorSpectrum CloneSvRange()
    {
      // The side view's bitmap worker reads this for every point: it takes the range as RaiseChanged built it, and
      // clears no flag that RaiseChanged's notice of a newer range waits on.
      ColorSpectrum copy = new ColorSpectrum();
      this.svStyle.CopyTo(copy);
      return copy;
    }

    /// <summary>
    /// Sets the limits of the top view and switches to a single spectrum.
    /// </summary>
    /// <param name="min">The lower limit.</param>
    /// <param name="max">The upper limit.</param>
    public void SetTvRange(float min, float max)
    {
      // Leaving dual-spectrum mode changes both spectra even when the limits are equal.
      if (this.dualSpectrum)
      {
        this.tvDirty = true;
        this.svDirty = true;
      }
      // When a stored limit is NaN this test is always true, so both views are flagged even if NaN
      // is passed again.
      if (this.tvMin != min || this.tvMax != max)
      {
        this.tvMin = min;
        this.tvMax = max;
        this.svDirty = true;
        this.tvDirty = true;
      }
      this.dualSpectrum = false;
    }

    /// <summary>
    /// Sets the limits of the top view and switches to a dual spectrum around a center value.
    /// </summary>
    /// <param name="min">The lower limit.</param>
    /// <param name="max">The upper limit.</param>
    /// <param name="centerValue">The center value used for dual-spectrum.</param>
    /// <param name="radius">The radius around the center value.</param>
    public void SetSideView(float min, float max, float centerValue, float radius)
    {
      // These are the edges of the centre band. For example, a centre of 90 with a radius of 6
      // gives 84 and 96.
      float minC = centerValue - radius;
      float maxC = centerValue + radius;
      // Entering dual-spectrum mode changes both spectra even when the limits are equal.
      if (!this.dualSpectrum)
      {
        this.tvDirty = true;
        this.svDirty = true;
      }
      this.SetTvRange(min, max);
      // SetTvRange always clears dualSpectrum, so the flag must be set back to true after that
      // call, not before.
      this.dualSpectrum = true;
      this.center = centerValue;
      if (this.centerMin == minC && this.centerMax == maxC)
        return;
      this.svDirty = true;
      this.tvDirty = true;
      this.centerMin = minC;
      this.centerMax = maxC;
    }

    /// <summary>
    /// Sets the limits of the side view.
    /// </summary>
    /// <param name="min">The lower limit.</param>
    /// <param name="max">The upper limit.</param>
    public void SetSvRange(float min, float max)
    {
      // Negative infinity is rejected here. UpdateSingleSpectrum throws on the same value once it
      // reaches a spectrum minimum.
      if (float.IsNegativeInfinity(min))
        throw new Exception("Invalid limit for sideview.");
      if (min == this.svMin && max == this.svMax)
        return;
      this.svMin = min;
      this.svMax = max;
      this.svDirty = true;
      // The top view is flagged only when the side view is primary. An earlier top-view flag is
      // kept.
      this.tvDirty = this.tvDirty || !this.topViewPrimary;
    }

    /// <summary>
    /// Updates the <see cref="ColorSpectrum"/> instances for top and side view.
    /// </summary>
    private void UpdateRanges()
    {
      // Each view is rebuilt only when its flag is set. The update methods clear that flag after
      // copying the new style.
      if (this.tvDirty)
      {
        if (this.dualSpectrum)
          this.UpdateDualSpectrum(true);
        else
          this.UpdateSingleSpectrum(true);
      }
      if (!this.svDirty)
        return;
      if (this.dualSpectrum)
        this.UpdateDualSpectrum(false);
      else
        this.UpdateSingleSpectrum(false);
    }

    /// <summary>
    /// Updates a <see cref="ColorSpectrum"/> for dual-spectrum.
    /// </summary>
    private void UpdateDualSpectrum(bool topView)
    {
      ColorSpectrum style = new ColorSpectrum();
      style.MinValue = this.tvMin;
      style.MaxValue = this.tvMax;
      style.Offset = this.center;
      bool extendedMin = false;
      bool extendedMax = false;
      // This condition is true only for the non-primary view.
      if (!(topView && this.TopViewPrimary || !topView && !this.TopViewPrimary))
      {
        if (!float.IsNaN(this.svMin) && this.svMin < this.tvMin)
        {
          style.MinValue = this.svMin;
          extendedMin = true;
        }
        if (!float.IsNaN(this.svMax) && this.svMax > this.tvMax)
        {
          style.MaxValue = this.svMax;
          extendedMax = true;
        }
      }
      List<float> floatList = new List<float>();
      List<Color> colorList = new List<Color>();
      float lowerEdge = 0.0f;

      // Stops are positions from 0 to 1 over the style's two limits. For example, limits of 60 and
      // 110 with centerMin 84 give lowerEdge (84-60)/50 = 0.48. The stop at 0.479 makes a sharp
      // step into the centre colour.
      if (style.MinValue < this.centerMin)
        {
        lowerEdge = (this.centerMin - style.MinValue) / (style.MaxValue - style.MinValue);
        floatList.Add(0.0f);
        // The widened part gets an extra stop halfway to the lower edge, 0.24 in the example
        // above.
        if (extendedMin)
        {
          colorList.Add(ColorSpectrum.DefaultColors[0]);
          floatList.Add(0.5f * lowerEdge);
        }
        colorList.Add(ColorSpectrum.DefaultColors[1]);
        floatList.Add(lowerEdge - 0.001f);
        colorList.Add(ColorSpectrum.DefaultColors[2]);
      }
      // With no lower band, lowerEdge stays 0, so the first stop sits at 0 with the centre colour.
      floatList.Add(lowerEdge);
      colorList.Add(ColorSpectrum.FallbackColor);
      // Every branch adds exactly as many colours as positions. ColorBlend needs equal lengths, a
      // first position of 0 and a last of 1.
      if (style.MaxValue > this.centerMax)
        {
        // With centerMax 96 and limits of 60 and 110, this gives (96-60)/50 = 0.72. The widened
        // stop then lands at 1-0.5*0.28 = 0.86.
        float upperEdge = (this.centerMax - style.MinValue) / (style.MaxValue - style.MinValue);
        floatList.Add(upperEdge);
        colorList.Add(ColorSpectrum.FallbackColor);
        floatList.Add(upperEdge + 0.001f);
        colorList.Add(ColorSpectrum.DefaultColors[3]);
        colorList.Add(ColorSpectrum.DefaultColors[4]);
        if (extendedMax)
        {
          floatList.Add(1f - 0.5f * (1f - upperEdge));
          colorList.Add(ColorSpectrum.DefaultColors[5]);
        }
        floatList.Add(1f);
      }
      else
      {
        floatList.Add(1f);
        colorList.Add(ColorSpectrum.FallbackColor);
      }
      style.ColorBlend.Positions = floatList.ToArray();
      style.ColorBlend.Colors = colorList.ToArray();
      style.ExtendMinimum = this.extendMinimum;
      if (topView)
      {
        style.CopyTo(this.tvStyle);
        this.tvDirty = false;
        this.tvStyle.RaisePropertyChanged("AllSettings");
      }
      else
      {
        style.CopyTo(this.svStyle);
        this.svDirty = false;
        this.svStyle.RaisePropertyChanged("AllSettings");
      }
    }

    /// <summary>
    /// Squeezes the existing stops into the range from offset to 1 and then inserts the new stops
    /// in front. With offset 0.2, the positions 0, 0.5 and 1 become 0.2, 0.6 and 1.
    /// </summary>
    private static void PrependBlend(ColorBlend blend, List<Color> colors, List<float> positions, float offset)
    {
      List<Color> colorList = new List<Color>(blend.Colors);
      List<float> floatList = new List<float>(blend.Positions);
      colorList.InsertRange(0, colors);
      for (int index = 0; index < floatList.Count; ++index)
      {
        floatList[index] = floatList[index] + offset * (1f - floatList[index]);
      }
      floatList.InsertRange(0, positions);
      blend.Colors = colorList.ToArray();
      blend.Positions = floatList.ToArray();
    }

    /// <summary>
    /// Scales the existing stops into the range from 0 to scale and then appends the new stops.
    /// With scale 0.8, the positions 0.5 and 1 become 0.4 and 0.8.
    /// </summary>
    private static void AppendBlend(ColorBlend blend, List<Color> colors, List<float> positions, float scale)
    {
      List<Color> colorList = new List<Color>(blend.Colors);
      List<float> floatList = new List<float>(blend.Positions);
      for (int index = 0; index < floatList.Count; ++index)
      {
        floatList[index] = scale * floatList[index];
      }
      colorList.AddRange(colors);
      floatList.AddRange(positions);
      blend.Colors = colorList.ToArray();
      blend.Positions = floatList.ToArray();
    }
    
    /// <summary>
    /// Updates a <see cref="ColorSpectrum"/> for single-spectrum.
    /// </summary>
    private void UpdateSingleSpectrum(bool topView)
    {
      ColorSpectrum style = new ColorSpectrum();
      style.ResetColors(true);
      bool isPrimary = topView && this.TopViewPrimary || !topView && !this.TopViewPrimary;
      // A NaN primary limit falls back to the matching secondary limit.
      style.MinValue = float.IsNaN(this.PrimaryMin) ? this.SecondaryMin : this.PrimaryMin;
      style.MaxValue = float.IsNaN(this.PrimaryMax) ? this.SecondaryMax : this.PrimaryMax;
      if (!isPrimary)
      {
        // For example, primary limits of 60 and 110 with a secondary minimum of 50 give an offset
        // of 10/60, about 0.167, and the minimum becomes 50.
        if (!float.IsNaN(this.SecondaryMin) && !float.IsNaN(this.PrimaryMin) && this.SecondaryMin < this.PrimaryMin)
        {
          float offset = (style.MinValue - this.SecondaryMin) / (style.MaxValue - this.SecondaryMin);
          List<Color> colorList = new List<Color>();
          List<float> floatList = new List<float>();
          colorList.Add(ColorSpectrum.DefaultColors[0]);
          floatList.Add(0.0f);
          ChartRangeManager.PrependBlend(style.ColorBlend, colorList, floatList, offset);
          style.MinValue = this.SecondaryMin;
        }
        if (!float.IsNaN(this.SecondaryMax) && !float.IsNaN(this.PrimaryMax) && this.SecondaryMax > this.PrimaryMax)
        {
          List<Color> colorList = new List<Color>();
          List<float> floatList = new List<float>();
          colorList.Add(ColorSpectrum.DefaultColors[ColorSpectrum.DefaultColors.Length - 1]);
          floatList.Add(1f);
          // This uses the minimum already lowered above, so the minimum must be widened first.
          // With 50 to 110 and a secondary maximum of 120, the scale is 60/70, about 0.857.
          float scale = (style.MaxValue - style.MinValue) / (this.SecondaryMax - style.MinValue);
          ChartRangeManager.AppendBlend(style.ColorBlend, colorList, floatList, scale);
          style.MaxValue = this.SecondaryMax;
        }
      }
      style.ExtendMinimum = this.extendMinimum;
      if (topView)
      {
        // This maps the stops onto the top-view limits. Only stops whose value lies in that range
        // are kept, and the colours at both limits are added as end stops. The block is skipped
        // when either limit is NaN.
        if (this.tvMin < this.tvMax)
        {
          List<Color> colorList1 = new List<Color>();
          List<float> floatList = new List<float>();
          colorList1.Add(style.GetColor(this.tvMin));
          floatList.Add(0.0f);
          for (int index = 0; index < style.ColorBlend.Positions.Length; ++index)
          {
            // This turns a 0-to-1 position back into a value. For example, position 0.5 over 50 to
            // 120 gives 85.
            float value = style.MinValue + style.ColorBlend.Positions[index] * (style.MaxValue - style.MinValue);
            if (value >= this.tvMin && value <= this.tvMax)
            {
              colorList1.Add(style.ColorBlend.Colors[index]);
              float position = (value - this.tvMin) / (this.tvMax - this.tvMin);
              floatList.Add(position);
            }
          }
          colorList1.Add(style.GetColor(this.tvMax));
          floatList.Add(1f);
            
          style.ColorBlend.Colors = colorList1.ToArray();
          style.ColorBlend.Positions = floatList.ToArray();
        }
        style.SetRange(this.tvMin, this.tvMax);
        style.CopyTo(this.tvStyle);
        this.tvDirty = false;
        this.tvStyle.RaisePropertyChanged("AllSettings");
      }
      else
      {
        style.CopyTo(this.svStyle);
        this.svDirty = false;
        this.svStyle.RaisePropertyChanged("AllSettings");
      }
      if (float.IsNegativeInfinity(style.MinValue))
        throw new Exception("Invalid minimum value for color spectrum");
    }

  }
}
