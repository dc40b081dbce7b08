/*
 * Drives a configurable line array of boxes on top of a document view. It keeps the layout
 * parameters locally and rebuilds the view's box positions and per-box delays from them. It also
 * pushes an input configuration and per-constraint filter names to every box element through an
 * indexed store. View events are re-raised through Changed by property name, and settings
 * round-trip through a value store.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using Persistence2;

namespace Licensing;

internal class SourceArray
{
    private readonly IDocumentView soundSource;
    private readonly IIndexedStore arrayStore;
    /// <summary>
    /// Maps a filter-set index (constraint) to the selected filter name; only sets with an entry
    /// are pushed to the store.
    /// </summary>
    private readonly Dictionary<int, string> filters = new();
    private const double FrequencyLimit = 50d;
    private const double SpeedOfSound = 343d;
    private const string InputConfigurationKey = "IConf";
    private const string FilterCountKey = "ICount";
    private const string FilterKey = "Filter";
    private const string FilterIndexKey = "FilterIndex";
    private int boxCount = 5;
    private int stack = 1;
    private double spacing = 1;
    private bool centered = true;
    private double openingAngle;
    private string inputConfiguration;
    private List<double> delays = new();

    public SourceArray(IDocumentView soundSource, IIndexedStoreFactory soundSourceDllInterfaceFactory)
    {
        this.soundSource = soundSource;
        arrayStore = soundSourceDllInterfaceFactory.CreateStore((BoxArrayModel)soundSource);

        this.soundSource.PropertyChanged += OnSoundSourcePropertyChanged;
        this.soundSource.Changed3 += OnSoundSourceChanged;

        // The angle starts at its minimum before positions are built, and the configuration is
        // applied to all elements before filters are read from element 0.
        openingAngle = GetMinimumOpeningAngle();
        UpdatePositions();
        ReadInputConfiguration();
        ApplyInputConfiguration();
        ReadFilters();
        ApplyFilters();

        this.soundSource.End = this.soundSource.End;
    }

    public int Stack
    {
        get => stack;
        set
        {
            // Only 1 to 9 layers are accepted; other values, and the current value, are ignored
            // without raising Changed.
            if (value <= 0 || value >= 10 || value == stack) return;

            stack = value;

            UpdatePositions();
            ApplyInputConfiguration();
            ApplyFilters();

            EventRaiser.Raise(Changed, nameof(Stack));
        }
    }

    public string Name => soundSource.Owner.Caption;

    public List<Point3D> Positions => soundSource.Positions;

    public List<double> Delays => delays;

    public double GlobalDelay => soundSource.VirtualEqDelay;

    public Point3D Position
    {
        set
        {
            // The position is only written while its Length is below 1e10; Changed is raised either way.
            if (value.Length < 1e10)
            {
                soundSource.End = new Paths.Point3D(value.X, value.Y, value.Z);
            }
            EventRaiser.Raise(Changed, nameof(Position));
        }
        get => new Point3D(soundSource.End.X, soundSource.End.Y, soundSource.End.Z);
    }

    public double HorAngle
    {
        set
        {
            soundSource.ProjectDelay = value;
            EventRaiser.Raise(Changed, nameof(HorAngle));
        }
        get => soundSource.ProjectDelay;
    }

    public int BoxCount
    {
        set
        {
            // A value below 3 is raised to 3, so the half-length and 2/length terms in
            // UpdatePositions never divide by zero.
            boxCount = Math.Max(3, value);

            // Positions are rebuilt once either way: through the OpeningAngle setter when clamping
            // happens, otherwise here.
            if (!ClampOpeningAngle())
            {
                UpdatePositions();
            }
            ApplyInputConfiguration();
            ApplyFilters();

            EventRaiser.Raise(Changed, nameof(BoxCount));
        }
        get => boxCount;
    }

    public double OpeningAngle
    {
        get => openingAngle;
        set
        {
            if (value == openingAngle) return;

            // Kept between the geometry's minimum and pi, and the equality test above runs on the
            // unclamped value. Only positions and delays are rebuilt here.
            openingAngle = Math.Min(Math.Max(value, GetMinimumOpeningAngle()), Math.PI);

            UpdatePositions();

            EventRaiser.Raise(Changed, nameof(OpeningAngle));
        }
    }

    public bool Centered
    {
        set
        {
            if (centered == value) return;

            centered = value;

            // Toggling moves End by half the array length across the azimuth, opposite to
            // UpdatePositions' local y shift. For example, 5 boxes at spacing 1 and theta 0 add 2
            // to End.Y when centering.
            double theta = soundSource.Start.Horizontal.Radians;
            double delta = centered ? spacing * (boxCount - 1) * 0.5 : -spacing * (boxCount - 1) * 0.5;
            var offset = new Point3D(-delta * Math.Sin(theta), delta * Math.Cos(theta), 0);

            soundSource.End = new Paths.Point3D(soundSource.End.X + offset.X, soundSource.End.Y + offset.Y, soundSource.End.Z);

            UpdatePositions();

            EventRaiser.Raise(Changed, nameof(Centered));
            EventRaiser.Raise(Changed, nameof(Position));
        }
        get => centered;
    }

    public double Spacing
    {
        get => spacing;
        set
        {
            if (value < 0.01) value = 0.01;
            if (value > 1000) value = 1000;
            spacing = value;
            if (!ClampOpeningAngle()) UpdatePositions();
            EventRaiser.Raise(Changed, nameof(Spacing));
        }
    }

    public event Action<string> Changed;

    public object SoundSource => soundSource;

    public string InputConfiguration
    {
        get => inputConfiguration;
        set
        {
            inputConfiguration = value;
            // Filters are cleared and re-read only after the new configuration is applied, so they
            // come from element 0's sets under that configuration.
            filters.Clear();
            ApplyInputConfiguration();
            ReadFilters();
        }
    }

    public string GetFilter(int constraint) => filters[constraint];

    private void ReadInputConfiguration()
    {
        inputConfiguration = arrayStore.GetName(0);
    }

    private void ReadFilters()
    {
        for (int i = 0; i < arrayStore.GetCount(0); i++)
        {
            if (arrayStore.GetIndex(0, i) > 0)
            {
                filters[i] = arrayStore.GetLabel(0, i);
            }
        }
    }

    private void ApplyFilters()
    {
        // Uses element 0's set count for every element; sets with no filters entry are skipped
        // inside ApplyFilter.
        for (int i = 0; i < arrayStore.GetCount(0); i++)
        {
            ApplyFilter(i);
        }
    }

    public void Detach()
    {
        soundSource.PropertyChanged -= OnSoundSourcePropertyChanged;
        soundSource.Changed3 -= OnSoundSourceChanged;
    }

    private void OnSoundSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(Position):
                EventRaiser.Raise(Changed, nameof(Position));
                break;
            case nameof(HorAngle):
                EventRaiser.Raise(Changed, nameof(HorAngle));
                break;
            case "VirtualEQDelay":
                EventRaiser.Raise(Changed, nameof(GlobalDelay));
                break;
        }
    }

    private void OnSoundSourceChanged(object sender, ProjectChangeNotice e)
    {
        if ((e.ChangeType & (Option.PositionChanged | Option.HeightChanged)) != 0)
        {
            EventRaiser.Raise(Changed, nameof(Position));
        }
        if ((e.ChangeType & Option.AzimuthChanged) != 0)
        {
            EventRaiser.Raise(Changed, nameof(HorAngle));
        }
    }

    private bool ClampOpeningAngle()
    {
        // Returns true only when the angle was below the minimum and has been reset through the
        // OpeningAngle setter, which has already rebuilt positions.
        if (!(openingAngle < GetMinimumOpeningAngle())) return false;
        OpeningAngle = GetMinimumOpeningAngle();
        return true;
    }

    private void UpdatePositions()
    {
        // Positions are box-major with stack layers inner: 3 boxes, stack 2, spacing 1, centered
        // give (0,-1,0), (0,-1,h), (0,0,0), (0,0,h), (0,1,0), (0,1,h), where h is the view's
        // Height.
        var es = new List<Point3D>();
        double y = 0, z = soundSource.Height;

        if (centered)
        {
            y -= spacing * (boxCount - 1) * 0.5;
        }

        for (int j = 0; j < boxCount; j++)
        {
            for (int i = 0; i < stack; i++)
            {
                es.Add(new Point3D(0, y + j * spacing, i * z));
            }
        }

        soundSource.Positions = es;

        var temp = new List<double>();
        // ys is the array length and ysn the time sound takes to cross half of it; 5 boxes at
        // spacing 1 give ys 4 and ysn about 5.83 ms.
        double ys = spacing * (boxCount - 1);
        double ysn = ys * 0.5 / SpeedOfSound;
        double k2 = GetMinimumOpeningAngle();

        // sn is 0 at the minimum angle and stays below 1 because the angle is capped at pi; with
        // the default minimum of about 1.347 rad and an angle of pi, it is about 0.603.
        double sn = Math.Sqrt((openingAngle - k2) / (2 * Math.PI - k2));
        double min = double.MaxValue;
        double c1 = 2 / ys;

        var boxOrFlyCount = soundSource.GetBoxCounts();
        var temp2 = new List<double>();
        for (int j = 0; j < boxCount; j++)
        {
            // rad is the box's distance from the centre scaled to 0..1, and the delay grows with
            // its cube. The example above gives the outer boxes about 3.5 ms, the next ones an
            // eighth of that, and the centre box 0.
            double rad = Math.Abs(j * spacing - spacing * (boxCount - 1) * 0.5) * c1;
            double tan = Math.Abs(Math.Pow(rad, 3));
            double val = tan * sn * ysn;
            for (int i = 0; i < stack; i++)
            {
                // Repeats each value GetBoxCounts()[j] times, so that array needs boxCount
                // entries; temp2 keeps one value per box and layer, matching Positions.
                for (int bOrFc = 0; bOrFc < boxOrFlyCount[j]; bOrFc++)
                {
                    temp.Add(val);
                }
                temp2.Add(val);
            }
            if (val < min)
            {
                min = val;
            }
        }

        for (int i = 0; i < temp.Count; i++)
        {
            temp[i] -= min;
        }
        for (int i = 0; i < temp2.Count; i++)
        {
            temp2[i] -= min;
        }

        // Delays is replaced by a new list rather than updated in place, so a list obtained
        // earlier keeps the old values.
        delays = temp2;
        soundSource.SetPositions(temp);
    }

    private double GetMinimumOpeningAngle()
    {
        double len = spacing * (boxCount - 1);

        // len carries the factor boxCount - 1, so the ratio reduces to 6.86 / (spacing * (2 *
        // boxCount + 1)), capped at 1. The defaults give about 1.347 rad; spacing 0.5 gives pi.
        return 2 * Math.Asin(Math.Min(SpeedOfSound / FrequencyLimit * (boxCount - 1) / (len * (2 * boxCount + 1)), 1.0));
    }

    public void LoadSettings(Persistence2.IValueStore converter, string settings)
    {
        // Box count, stack and spacing load before the opening angle so that its clamp uses the
        // loaded geometry; a stored Stack outside 1 to 9 is ignored.
        BoxCount = SettingsExtensions.Read(converter, settings, nameof(BoxCount), boxCount);
        Stack = SettingsExtensions.Read(converter, settings, nameof(Stack), 1);

        Spacing = SettingsExtensions.Read(converter, settings, nameof(Spacing), spacing);

        // Set directly, not through the setter, so End is not shifted and only the local positions
        // are rebuilt.
        bool loadedCentered = SettingsExtensions.Read(converter, settings, nameof(Centered), centered);
        if (centered != loadedCentered)
        {
            centered = loadedCentered;
            UpdatePositions();
            EventRaiser.Raise(Changed, nameof(Centered));
        }

        // A missing angle defaults to 2 rad, then is clamped like any assignment.
        OpeningAngle = SettingsExtensions.Read(converter, settings, nameof(OpeningAngle), 2d);

        LoadInputConfiguration(converter, settings);
        LoadFilters(converter, settings);

        ApplyInputConfiguration();
        ApplyFilters();
    }

    private void LoadInputConfiguration(Persistence2.IValueStore converter, string settings)
    {
        if (converter.Exists($"{settings}.IConf"))
        {
            inputConfiguration = SettingsExtensions.Read(converter, settings, InputConfigurationKey, inputConfiguration);
            return;
        }
        ReadInputConfiguration();
    }

    private void LoadFilters(Persistence2.IValueStore converter, string settings)
    {
        filters.Clear();

        if (converter.Exists($"{settings}.ICount"))
        {
            // A missing slot pair loads as constraint 0 with an empty name, and a repeated index
            // keeps the last name.
            int count = SettingsExtensions.Read(converter, settings, FilterCountKey, filters.Count);

            for (int i = 0; i < count; i++)
            {
                int constraintIdx = SettingsExtensions.Read(converter, settings, FilterIndexKey + i, 0);
                string constraint = SettingsExtensions.Read(converter, settings, FilterKey + i, "");
                filters[constraintIdx] = constraint;
            }
            return;
        }
        ReadFilters();
    }

    public void WriteSettings(Persistence2.IValueStore converter, string settings)
    {
        SettingsExtensions.Write(converter, settings, nameof(BoxCount), boxCount);
        SettingsExtensions.Write(converter, settings, nameof(Stack), stack);
        SettingsExtensions.Write(converter, settings, nameof(Spacing), spacing);
        SettingsExtensions.Write(converter, settings, nameof(Centered), centered);
        SettingsExtensions.Write(converter, settings, nameof(OpeningAngle), openingAngle);

        SettingsExtensions.Write(converter, settings, InputConfigurationKey, inputConfiguration);

        WriteFilters(converter, settings);
    }

    private void WriteFilters(Persistence2.IValueStore converter, string settings)
    {
        // Slots are numbered in enumeration order with the real constraint in FilterIndex; {3: A,
        // 7: B} writes ICount 2, FilterIndex0 3, Filter0 A, FilterIndex1 7, Filter1 B.
        SettingsExtensions.Write(converter, settings, FilterCountKey, filters.Count);
        int count = 0;
        foreach (var kvp in filters)
        {
            SettingsExtensions.Write(converter, settings, FilterIndexKey + count, kvp.Key);
            SettingsExtensions.Write(converter, settings, FilterKey + count, kvp.Value);
            count++;
        }
    }

    private void ApplyInputConfiguration()
    {
        for (int i = 0; i < BoxCount * Stack; i++)
        {
            arrayStore.SetName(i, inputConfiguration);
        }
    }

    public void SetFilter(int constraint, string filterDefinitionName)
    {
        filters[constraint] = filterDefinitionName;
        ApplyFilter(constraint);
    }

    private void ApplyFilter(int constraint)
    {
        for (int i = 0; i < BoxCount * Stack; i++)
        {
            if (!filters.ContainsKey(constraint)) continue;

            arrayStore.SetLabel(i, constraint, filters[constraint]);
        }
    }
}
