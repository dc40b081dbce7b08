/*
 * Holds one array's layout settings: a box range, selected target-area ids, the auto-splay
 * strategy, a tilt option and two section-expanded flags. Save writes each value under its own
 * key, made from the settings prefix plus a fixed suffix. Load reads the same keys back and uses
 * defaults for missing ones. The strategy is stored as the explicit codes 0 to 2 rather than as
 * its enum value.
 */
using System.Collections.Generic;
using Persistence2;
using s4fgi;

namespace Licensing;

internal class ArrayLayoutState : Persistence2.IPersistable
{
    private List<ulong> selectedAreas;

    /// <summary>
    /// Starts with no selected areas, no tilt, the Standard strategy and active set; FirstBox and
    /// LastBox stay 0 here, while Load defaults a missing LastBox to -1.
    /// </summary>
    public ArrayLayoutState() : base()
    {
        SelectedAreas = new List<ulong>();
        TiltMode = TiltOption.None;
        Strategy = AutoSplayStrategy.Standard;
        IsActive = true;
    }

    internal int FirstBox { get; set; }

    internal int LastBox { get; set; }

    internal bool IsActive { get; set; }

    internal List<ulong> SelectedAreas
    {
        get => selectedAreas;
        // Stores a copy of the assigned list, so later changes to the caller's list are not seen
        // here; assigning null throws from the List constructor.
        set => selectedAreas = new List<ulong>(value);
    }

    internal AutoSplayStrategy Strategy { get; set; }

    internal TiltOption TiltMode { get; set; }

    internal bool StrategySectionExpanded { get; set; }

    internal bool TargetAreasSectionExpanded { get; set; }

    public void Save(Persistence2.IValueStore converter, string settings)
    {
        converter.SetValue(settings + ".FirstBox", FirstBox);
        converter.SetValue(settings + ".LastBox", LastBox);

        // A strategy outside these three cases writes no Strategy key.
        switch (Strategy)
        {
            case AutoSplayStrategy.Standard:
                converter.SetValue(settings + ".Strategy", 0);
                break;
            case AutoSplayStrategy._5x:
                converter.SetValue(settings + ".Strategy", 1);
                break;
            case AutoSplayStrategy.SplayAngle:
                converter.SetValue(settings + ".Strategy", 2);
                break;
        }

        // Stored by enum value (None 0, Fixed 1, Relative 2), which are the codes Load maps back.
        converter.SetValue(settings + ".KeepArrayTiltAngle", (int)TiltMode);

        converter.SetValue(settings + ".StrategySectionExpanded", StrategySectionExpanded);
        converter.SetValue(settings + ".TargetAreasSectionExpanded", TargetAreasSectionExpanded);

        for (int i = 0; i < SelectedAreas.Count; i++)
        {
            // Each id goes under its own indexed key, such as prefix.SelectedAreas[0], as a long;
            // no count key is written.
            converter.SetValue(settings + ".SelectedAreas[" + i + "]", (long)SelectedAreas[i]);
        }
    }

    public void Load(Persistence2.IValueStore converter, string settings)
    {
        FirstBox = converter.GetValue(settings + ".FirstBox",
            0);
        LastBox = converter.GetValue(settings + ".LastBox",
            -1);
        int idx = converter.GetValue(settings + ".Strategy",
            0);
        // An unknown stored code leaves Strategy at its current value.
        switch (idx)
        {
            case 0:
                Strategy = AutoSplayStrategy.Standard;
                break;
            case 1:
                Strategy = AutoSplayStrategy._5x;
                break;
            case 2:
                Strategy = AutoSplayStrategy.SplayAngle;
                break;
        }

        idx = converter.GetValue(settings + ".KeepArrayTiltAngle",
            0);
        switch (idx)
        {
            case 0:
                TiltMode = TiltOption.None;
                break;
            case 1:
                TiltMode = TiltOption.Fixed;
                break;
            case 2:
                TiltMode = TiltOption.Relative;
                break;
        }

        StrategySectionExpanded = converter.GetValue(settings + ".StrategySectionExpanded",
            false);
        TargetAreasSectionExpanded = converter.GetValue(settings + ".TargetAreasSectionExpanded",
            false);

        SelectedAreas = new List<ulong>();
        for (var i = 0; i < SelectedAreas.Count; i++)
        {
            SelectedAreas.Add((ulong)converter.GetValue(
                settings + ".SelectedAreas[" + i + "]", 0L));
        }
    }

    internal enum TiltOption
    {
        None,

        Fixed,

        Relative
    }
}
