/*
 * Provides a toolbar where the user picks the mapping weighting, frequency, bandwidth and optional
 * relative range, and which sound sources and audience areas take part. Host code fills it through
 * SetSoundSources, SetAudienceZones, SetRelativeRanges and FrequencyResolution, then reads the
 * choice back through the public properties. The combos are rebuilt whenever AdvancedMode changes,
 * and each rebuild tries to keep the earlier selection. The shared updating flag marks
 * programmatic changes so the control handlers stay quiet, while drop-down item clicks pass
 * SelectionChanged through the UndoHistory's Schedule instead of raising it at once. Sources and
 * areas can be saved as named groups; their menu items are rebuilt each time a drop-down opens,
 * and group edits are announced through SoundSourceGroupsChanged and AudienceAreaGroupsChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Persistence2;
using s3;
using Charting;
using BRASATRA.Focus;
using BRASATRA.Focus.GUI.WinForms;
using FileDialogs;
using S4.GUI.WinForms.ExtendedControls;

namespace Licensing
{
  /// <summary>
  /// Hosts a single ToolStrip, MappingToolStrip. The fixed items and separators come from
  /// InitializeComponent and serve as anchors; the source, zone, area and group items are inserted
  /// between them at runtime.
  /// </summary>
  internal class MappingSettingsToolbar : UserControl, IBatchSink
  {
    /// <summary>
    /// Used only to schedule OnSelectionChanged after drop-down item clicks, through
    /// DispatchSelectionChanged.
    /// </summary>
    private readonly UndoHistory actionDispatcher;
    /// <summary>
    /// Static, so one lazily created bitmap is shared by all toolbar instances; see
    /// GetCheckedBackground.
    /// </summary>
    private static Bitmap checkedBackground;
    /// <summary>
    /// Group items currently inserted in the areas drop-down, so UpdateAreaGroupItems can unhook
    /// and remove them before inserting fresh ones.
    /// </summary>
    private readonly List<ToolStripMenuItem> areaGroupMenuItems;
    /// <summary>
    /// Created in code and hosted in a ToolStripControlHost placed just before the relative range
    /// combo; its check state enables that combo.
    /// </summary>
    private readonly CheckBox relativeCheckBox;
    private readonly List<ToolStripMenuItem> sourceGroupMenuItems;
    /// <summary>
    /// Backing field for AudienceAreaGroups; the getter replaces null with an empty list on first
    /// read.
    /// </summary>
    private List<AudienceAreaGroup> audienceAreaGroups;
    /// <summary>
    /// Holds one item per area, in zone order. The items live inside the zone submenus, and their
    /// Checked flags are the area selection that SelectedAudienceAreas reads.
    /// </summary>
    private List<ToolStripMenuItem> areaMenuItems;
    private bool advancedMode;
    /// <summary>
    /// True while the code changes controls itself. The combo, check box and mapping button
    /// handlers then skip SelectionChanged, and SetAudienceZones uses the flag to ignore a
    /// reentrant call.
    /// </summary>
    private bool updating;
    /// <summary>
    /// Holds the areas from the previous SetAudienceZones call; an area missing from it counts as
    /// new and starts checked. Null before the first call, so every area starts checked.
    /// </summary>
    private List<IShapeModel> knownAreas;
    /// <summary>
    /// Holds the sources from the previous SetSoundSources call, with the same role for sources as
    /// knownAreas has for areas. The by-name source methods also look labels up here.
    /// </summary>
    private List<ISoundSourceItem> knownSources;
    /// <summary>
    /// Null until FrequencyResolution is set; FillFrequencies does nothing while it is null, so the
    /// frequency combo stays empty.
    /// </summary>
    private SampledScale frequencyResolution;
    private List<GuidGroup> soundSourceGroups;
    private List<ToolStripMenuItem> sourceMenuItems;
    /// <summary>
    /// Holds the top-level zone items in the areas drop-down; each zone item holds its area items
    /// as sub-items and shows a three-state check.
    /// </summary>
    private List<ToolStripMenuItem> zoneMenuItems;
    private IShapeModel[] emptyAreas;
    private IContainer components;
    public ToolStrip MappingToolStrip;
    private ImageToolButton toolStripButtonMappingOn;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripLabel toolStripLabelMappingType;
    private ToolStripComboBox toolStripComboBoxWeighting;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripLabel toolStripLabelFrequency;
    private ToolStripComboBox toolStripComboBoxFrequency;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripLabel toolStripLabelBandwidth;
    private ToolStripComboBox toolStripComboBoxBandwidth;
    private ToolStripSeparator toolStripSeparatorBeforeRelative;
    private ToolStripLabel toolStripLabelRelative;
    private ToolStripComboBox toolStripComboBoxRelativeRange;
    private ToolStripSeparator toolStripSeparator5;
    private ToolStripLabel toolStripLabelSoundSource;
    private ToolStripDropDownButton toolStripSplitButtonSources;
    private ToolStripMenuItem allSourcesToolStripMenuItem1;
    private ToolStripSeparator separatorAboveSources;
    private ToolStripSeparator separatorAboveGroupManagement;
    private ToolStripMenuItem manageGroupsToolStripMenuItem;
    private ToolStripSeparator separatorAboveRemoveGroups;
    private ToolStripMenuItem saveCurrentSelectionToolStripMenuItem;
    private ToolStripSeparator separatorAboveGroups;
    private ToolStripLabel toolStripLabelAudienceAreas;
    private ToolStripDropDownButton toolStripSplitButtonAreas;
    private ToolStripMenuItem allAreasToolStripMenuItem;
    private ToolStripSeparator separatorAboveZones;
    private ToolStripSeparator separatorAboveAreaGroups;
    private ToolStripSeparator separatorAboveAreaGroupManagement;
    private ToolStripMenuItem manageAreaGroupsToolStripMenuItem;
    private ToolStripMenuItem saveCurrentAreaSelectionToolStripMenuItem;
    private ToolStripSeparator separatorAboveRemoveAreaGroups;
    private ToolStripSeparator toolStripSeparator4;

    /// <summary>
    /// Order matters here: InitializeComponent must create the controls before the theme, render
    /// mode and hosted check box are attached. UpdateAdvancedMode fills the bandwidth and weighting
    /// combos last, after they are emptied.
    /// </summary>
    public MappingSettingsToolbar(UndoHistory dispatcher)
    {
      emptyAreas = new IShapeModel[0];
      actionDispatcher = dispatcher;
      InitializeComponent();
      toolStripButtonMappingOn.ImageManager = ThemeManager.CurrentTheme;
      MappingToolStrip.RenderMode = MainForm.GetToolStripRenderMode();
      relativeCheckBox = new CheckBox();
      relativeCheckBox.Text = "";
      relativeCheckBox.UseVisualStyleBackColor = true;
      relativeCheckBox.CheckedChanged += new EventHandler(OnRelativeCheckBoxCheckedChanged);
      var toolStripControlHost = new ToolStripControlHost(relativeCheckBox);
      // Inserting at the combo's own index puts the check box directly in front of it, after the
      // relative label.
      var index = MappingToolStrip.Items.IndexOf(toolStripComboBoxRelativeRange);
      MappingToolStrip.Items.Insert(index, toolStripControlHost);
      // Starts disabled to match the unchecked box; OnRelativeCheckBoxCheckedChanged keeps the two
      // in step afterwards.
      toolStripComboBoxRelativeRange.Enabled = false;
      // Syncs the mapping button's background with its initial state. SelectionChanged has no
      // subscribers yet at this point, so raising it has no effect.
      OnMappingButtonCheckStateChanged(toolStripButtonMappingOn, new EventArgs());
      sourceMenuItems = new List<ToolStripMenuItem>();
      sourceGroupMenuItems = new List<ToolStripMenuItem>();
      areaMenuItems = new List<ToolStripMenuItem>();
      zoneMenuItems = new List<ToolStripMenuItem>();
      areaGroupMenuItems = new List<ToolStripMenuItem>();
      // Emptied so FillBandwidths and FillWeightings find no previous selection to restore.
      toolStripComboBoxBandwidth.Items.Clear();
      toolStripComboBoxWeighting.Items.Clear();
      UpdateAdvancedMode();
    }

    public ScaleMode Bandwidth
    {
      // Reads the ScaleMode stored in the selected Annotation; with nothing selected it reports
      // Broadband.
      get
      {
        if (toolStripComboBoxBandwidth.SelectedItem == null) {
          return ScaleMode.Broadband;
        }

        return (ScaleMode) ((Annotation) toolStripComboBoxBandwidth.SelectedItem).Value;
      }
      set
      {
        // The search runs with updating set, so a matching selection raises no SelectionChanged.
        // If nothing matched and nothing was selected, the fallback below runs after updating is
        // cleared and raises the event. It picks the last item, which FillBandwidths always adds
        // as Broadband. Example: after a refill outside advanced mode, ThirdOctave finds no match
        // and lands on Broadband.
        updating = true;
        for (var i = 0; i < toolStripComboBoxBandwidth.Items.Count; i++)
        {
          if ((ScaleMode) ((Annotation) toolStripComboBoxBandwidth.Items[i]).Value == value)
          {
            toolStripComboBoxBandwidth.SelectedIndex = i;
            break;
          }
        }

        updating = false;
        if (toolStripComboBoxBandwidth.SelectedIndex < 0) {
          toolStripComboBoxBandwidth.SelectedIndex = toolStripComboBoxBandwidth.Items.Count - 1;
        }
      }
    }

    /// <summary>
    /// Built in menu order from the Checked flags; each item's Tag holds its ISoundSourceItem.
    /// </summary>
    public List<ISoundSourceItem> SelectedSoundSources
    {
      get
      {
        var selected = new List<ISoundSourceItem>();
        for (var i = 0; i < sourceMenuItems.Count; i++)
        {
          if (sourceMenuItems[i].Checked) {
            selected.Add(sourceMenuItems[i].Tag as ISoundSourceItem);
          }
        }

        return selected;
      }
    }

    /// <summary>
    /// Builds a new list on each read from the checked area items of all zones, in zone order.
    /// </summary>
    public List<IShapeModel> SelectedAudienceAreas =>
      areaMenuItems
        .Where(item => item.Checked)
        .Select(item => item.Tag as IShapeModel)
        .ToList();

    /// <summary>
    /// The getter is private, so outside code can only replace the list. The setter keeps the
    /// caller's list instance and sorts it by name in place, so the caller sees the new order too.
    /// No menu items are rebuilt here; that happens when the sources drop-down next opens.
    /// </summary>
    public List<GuidGroup> SoundSourceGroups
    {
      private get
      {
        if (soundSourceGroups == null) {
          soundSourceGroups = new List<GuidGroup>();
        }

        return soundSourceGroups;
      }
      set
      {
        soundSourceGroups = value;
        soundSourceGroups.Sort(GuidGroup.CompareByName);
      }
    }

    /// <summary>
    /// Same as SoundSourceGroups, but the getter is public, and the list is sorted with
    /// AudienceAreaGroup.CompareByName.
    /// </summary>
    public List<AudienceAreaGroup> AudienceAreaGroups
    {
      get
      {
        if (audienceAreaGroups == null) {
          audienceAreaGroups = new List<AudienceAreaGroup>();
        }

        return audienceAreaGroups;
      }
      set
      {
        audienceAreaGroups = value;
        audienceAreaGroups.Sort(AudienceAreaGroup.CompareByName);
      }
    }

    public double Frequency
    {
      get
      {
        // The cast and the Value read need a selected item; FillFrequencies reads this only when
        // the combo has items.
        var frequencyItem = (LabeledValue) toolStripComboBoxFrequency.SelectedItem;
        return frequencyItem.Value;
      }
      set
      {
        updating = true;
        var items = new LabeledValue[toolStripComboBoxFrequency.Items.Count];
        for (var i = 0; i < toolStripComboBoxFrequency.Items.Count; i++) {
          items[i] = toolStripComboBoxFrequency.Items[i] as LabeledValue;
        }

        // LabeledValue.FindNearestIndex chooses among all current items. The resulting change
        // raises no SelectionChanged because updating is set.
        toolStripComboBoxFrequency.SelectedIndex = LabeledValue.FindNearestIndex(value, items);
        updating = false;
      }
    }

    public bool MappingEnabled
    {
      get => toolStripButtonMappingOn.Checked;
      // The button changes only when the value differs, and then under updating, so this setter
      // never raises SelectionChanged. TurnMappingOn and TurnMappingOff set the button directly
      // and do raise it on a change.
      set
      {
        if (toolStripButtonMappingOn.Checked != value)
        {
          updating = true;
          toolStripButtonMappingOn.Checked = value;
          updating = false;
        }
      }
    }

    public bool RelativeRangeEnabled
    {
      get => relativeCheckBox.Checked;
      // The check box handler still runs while updating is set, so the range combo's Enabled state
      // follows the new value; only SelectionChanged is skipped.
      set
      {
        updating = true;
        relativeCheckBox.Checked = value;
        updating = false;
      }
    }

    public int RelativeRange
    {
      get => (int) ((Annotation) toolStripComboBoxRelativeRange.SelectedItem).Value;
      set
      {
        updating = true;
        // An unknown value falls back to the first item. Because updating suppresses the combo
        // handler, that fallback raises SelectionChanged explicitly. Example: with items 6, 10 and
        // 20, the value 15 leaves index at -1, so Math.Max selects item 0 (6) and the event fires.
        // The value 10 selects index 1 and raises nothing.
        var index = -1;
        for (var i = 0; i < toolStripComboBoxRelativeRange.Items.Count; i++)
        {
          if ((int) (toolStripComboBoxRelativeRange.Items[i] as Annotation).Value == value)
          {
            index = i;
            break;
          }
        }

        toolStripComboBoxRelativeRange.SelectedIndex = Math.Max(0, index);
        if (index < 0) {
          OnSelectionChanged();
        }

        updating = false;
      }
    }

    public SampledScale FrequencyResolution
    {
      get => frequencyResolution;
      // A non-null scale rebuilds the frequency list at once, keeping the earlier frequency where
      // one was selected; null leaves the current items as they are.
      set
      {
        frequencyResolution = value;
        if (frequencyResolution != null) {
          FillFrequencies();
        }
      }
    }

    public PlaybackState Weighting
    {
      get
      {
        // The getter converts the selected index itself, not the item's Annotation value, so its
        // result depends on the order FillWeightings adds items in. With no selection it returns
        // DirectSplZ.
        if (toolStripComboBoxWeighting.SelectedIndex < 0) {
          return PlaybackState.DirectSplZ;
        }

        return (PlaybackState) toolStripComboBoxWeighting.SelectedIndex;
      }
      set
      {
        // Matches by Annotation value under updating. When nothing matches and nothing is
        // selected, index 0 (DirectSplZ after FillWeightings) is chosen, also without the event.
        // Example: SnRatio after leaving advanced mode becomes DirectSplZ.
        updating = true;
        for (var i = 0; i < toolStripComboBoxWeighting.Items.Count; i++)
        {
          if ((PlaybackState) ((Annotation) toolStripComboBoxWeighting.Items[i]).Value == value)
          {
            toolStripComboBoxWeighting.SelectedIndex = i;
            break;
          }
        }

        if (toolStripComboBoxWeighting.SelectedIndex < 0) {
          toolStripComboBoxWeighting.SelectedIndex = 0;
        }

        updating = false;
      }
    }

    public bool AdvancedMode
    {
      get => advancedMode;
      // Rebuilds the combos and relative controls, then raises SelectionChanged even if the value
      // is unchanged.
      set
      {
        advancedMode = value;
        UpdateAdvancedMode();
        OnSelectionChanged();
      }
    }

    public event EventHandler SelectionChanged;

    /// <summary>
    /// Raised after a source group is saved, renamed or removed through the management submenu.
    /// </summary>
    public event EventHandler SoundSourceGroupsChanged;

    /// <summary>
    /// Raised after an audience area group is saved, renamed or removed through the management
    /// submenu.
    /// </summary>
    public event EventHandler AudienceAreaGroupsChanged;

    /// <summary>
    /// Each source item ends up checked exactly when the sequence contains its tagged source.
    /// SelectionChanged is raised once, directly, even if no check changed.
    /// </summary>
    public void CheckSources(IEnumerable<ISoundSourceItem> sources)
    {
      for (var i = 0; i < sourceMenuItems.Count; i++)
      {
        var source =
          sourceMenuItems[i].Tag as ISoundSourceItem;
        sourceMenuItems[i].Checked = sources.Contains(source);
      }

      UpdateSourcesText();
      OnSelectionChanged();
    }

    /// <summary>
    /// Any area not in the given sequence is unchecked; the zones follow their areas.
    /// </summary>
    public void CheckAudienceAreas(IEnumerable<IShapeModel> areas)
    {
      foreach (var item in areaMenuItems) {
        item.Checked = areas.Contains(item.Tag as IShapeModel);
      }

      // Zone items are not bound to their areas, so they must be recomputed here or they keep
      // their old three-state checks.
      UpdateZoneCheckStates();
      UpdateAreasText();
      OnSelectionChanged();
    }

    /// <summary>
    /// Each ';'-separated part becomes one item, labelled with LabelRelativeMappingRange formatted
    /// with the number. Parts that int.Parse rejects, such as empty parts or text, are dropped by
    /// the catch. Example: "6;10;x;" yields items 6 and 10. The old items are cleared and no item
    /// is left selected, so the RelativeRange getter has no selection until the setter runs.
    /// </summary>
    public void SetRelativeRanges(string ranges)
    {
      var parts = ranges.Split(new[]
      {
        ';'
      });
      toolStripComboBoxRelativeRange.BeginUpdate();
      toolStripComboBoxRelativeRange.Items.Clear();
      for (var i = 0; i < parts.Length; i++)
      {
        try
        {
          var rangeValue = int.Parse(parts[i]);
          var comboItem = new Annotation(rangeValue, string.Format(Strings.LabelRelativeMappingRange, rangeValue));
          toolStripComboBoxRelativeRange.Items.Add(comboItem);
        }
        catch
        {
          // ignored
        }
      }

      toolStripComboBoxRelativeRange.EndUpdate();
    }

    /// <summary>
    /// Rebuilds the source items while keeping the user's choices. A source stays checked if it was
    /// checked before, and a source the previous call did not know starts checked. Example: known A
    /// and B with only A checked, then new list A, B, C gives A checked, B unchecked and C checked.
    /// </summary>
    public void SetSoundSources(List<ISoundSourceItem> sources)
    {
      // updating covers the rebuild, but the SelectionChanged raised near the end is called
      // directly and still reaches subscribers.
      updating = true;
      MappingToolStrip.SuspendLayout();
      // Read before the old items are removed, since SelectedSoundSources is computed from them.
      var selected = SelectedSoundSources;
      // Each group receives the new source list through RetainItems before the menu is rebuilt.
      foreach (var group in SoundSourceGroups) {
        group.RetainItems(sources);
      }

      if (sourceMenuItems != null)
      {
        foreach (var toolStripMenuItem in sourceMenuItems)
        {
          // Each old item is unhooked and removed from the drop-down before the new ones are
          // created.
          toolStripMenuItem.Click -= new EventHandler(OnSourceItemClick);
          toolStripSplitButtonSources.DropDownItems.Remove(toolStripMenuItem);
        }
      }

      sourceMenuItems = new List<ToolStripMenuItem>();
      // Source items go right after separatorAboveSources, so item i sits at separatorIndex + 1 +
      // i, still ahead of the group separator.
      var separatorIndex = toolStripSplitButtonSources.DropDownItems.IndexOf(separatorAboveSources);
      sourceMenuItems = new List<ToolStripMenuItem>();
      for (var i = 0; i < sources.Count; i++)
      {
        var toolStripMenuItem2 = CreateSourceMenuItem(sources[i]);
        if (selected.Contains(sources[i]) || knownSources == null || !knownSources.Contains(sources[i])) {
          toolStripMenuItem2.Checked = true;
        }

        sourceMenuItems.Add(toolStripMenuItem2);
        toolStripSplitButtonSources.DropDownItems.Insert(separatorIndex + 1 + i,
          toolStripMenuItem2);
      }

      UpdateSourcesText();
      MappingToolStrip.ResumeLayout();
      OnSelectionChanged();
      updating = false;
      // Stored only after the rebuild, so the next call can tell which sources are new.
      knownSources = new List<ISoundSourceItem>(sources);
    }

    public void SetAudienceZones(List<AudienceZone> zones)
    {
      // The selection event below sets the scene's areas, whose AreasUpdated calls this again.
      if (updating) return;
      // Builds one zone item per zone, each holding one sub-item per area of the zone's geometry.
      // Area checks follow the source rule: checked if checked before, or unknown to the last
      // call. A zone shows Checked when all its areas are checked, Unchecked when none are, and
      // Indeterminate otherwise. A zone without areas shows Checked, because TrueForAll on an
      // empty list is true.
      updating = true;
      MappingToolStrip.SuspendLayout();
      // Read before ClearZoneMenuItems, since it is computed from the existing area items.
      var selected = SelectedAudienceAreas;
      // Each area group receives the new zones through RetainItems.
      RetainAreaGroups(zones);
      ClearZoneMenuItems();
      // Collects every area across all zones; the list becomes knownAreas at the end.
      var areas = new List<IShapeModel>();
      areaMenuItems = new List<ToolStripMenuItem>();
      zoneMenuItems = new List<ToolStripMenuItem>();
      var separatorIndex = toolStripSplitButtonAreas.DropDownItems.IndexOf(separatorAboveZones);
      for (var i = 0; i < zones.Count; i++)
      {
        var toolStripMenuItem = CreateZoneMenuItem(zones[i]);
        // Zone items follow separatorAboveZones in zone order; the area items go into each zone's
        // own submenu, not into the top level.
        toolStripSplitButtonAreas.DropDownItems.Insert(separatorIndex + 1 + i,
          toolStripMenuItem);
        var areaItems = new List<ToolStripMenuItem>();
        for (var j = 0; j < zones[i].Geometry.AreaCount; j++)
        {
          areas.Add(zones[i].Geometry.GetArea(j));
          var toolStripMenuItem2 = CreateAreaMenuItem(zones[i].Geometry.GetArea(j));
          // Example: a zone with areas X and Y, where X was checked and Y was known but unchecked,
          // plus a new area Z, gives X and Z checked and Y unchecked, so the zone shows
          // Indeterminate.
          if (selected.Contains(zones[i].Geometry.GetArea(j)) || knownAreas == null || !knownAreas.Contains(zones[i].Geometry.GetArea(j))) {
            toolStripMenuItem2.Checked = true;
          }

          areaItems.Add(toolStripMenuItem2);
        }

        if (areaItems.TrueForAll(item => item.Checked)) {
          toolStripMenuItem.CheckState = CheckState.Checked;
        } else if (areaItems.TrueForAll(item => !item.Checked)) {
          toolStripMenuItem.CheckState = CheckState.Unchecked;
        } else {
          toolStripMenuItem.CheckState = CheckState.Indeterminate;
        }

        toolStripMenuItem.DropDownItems.AddRange(areaItems.ToArray());
        // areaMenuItems keeps every area item in one flat list, so selection reads need not walk
        // the zone submenus.
        areaMenuItems.AddRange(areaItems);
        zoneMenuItems.Add(toolStripMenuItem);
      }
      UpdateAreasText();
      MappingToolStrip.ResumeLayout();
      OnSelectionChanged();
      updating = false;
      knownAreas = new List<IShapeModel>(areas);
    }

    /// <summary>
    /// Removes each zone item from the drop-down and empties its submenu, unhooking the zone and
    /// area Click handlers. SetAudienceZones can then start from fresh lists.
    /// </summary>
    private void ClearZoneMenuItems()
    {
      if (zoneMenuItems != null)
      {
        for (var i = 0; i < zoneMenuItems.Count; i++)
        {
          zoneMenuItems[i].Click -= new EventHandler(OnZoneItemClick);
          toolStripSplitButtonAreas.DropDownItems.Remove(zoneMenuItems[i]);
          while (zoneMenuItems[i].DropDownItems.Count > 0)
          {
            zoneMenuItems[i].DropDownItems[0].Click -= new EventHandler(OnAreaItemClick);
            zoneMenuItems[i].DropDownItems.RemoveAt(0);
          }
        }
      }
    }

    /// <summary>
    /// Reads AudienceAreaGroups, which creates an empty list on first use, and passes the zones to
    /// each group's RetainItems.
    /// </summary>
    private void RetainAreaGroups(List<AudienceZone> zones)
    {
      for (var i = 0; i < AudienceAreaGroups.Count; i++) {
        AudienceAreaGroups[i].RetainItems(zones);
      }
    }

    private void OnRelativeCheckBoxCheckedChanged(object sender, EventArgs e)
    {
      // The combo's Enabled state follows the box on every change; SelectionChanged is raised only
      // for changes made outside updating.
      toolStripComboBoxRelativeRange.Enabled = relativeCheckBox.Checked;
      if (!updating) {
        OnSelectionChanged();
      }
    }

    /// <summary>
    /// Hands OnSelectionChanged to the UndoHistory's Schedule instead of raising it inside the
    /// click handler. The item click handlers use this path; programmatic and group selections
    /// raise the event directly.
    /// </summary>
    private void DispatchSelectionChanged()
    {
      actionDispatcher.Schedule(new System.Action(OnSelectionChanged));
    }

    private void OnSelectionChanged()
    {
      // The delegate is copied first, so a handler removed between the check and the call cannot
      // cause a null invoke.
      var eventHandler = SelectionChanged;
      eventHandler?.Invoke(this, EventArgs.Empty);
    }

    private void OnSoundSourceGroupsChanged()
    {
      if (SoundSourceGroupsChanged != null) {
        SoundSourceGroupsChanged(this, new EventArgs());
      }
    }

    private void OnAudienceAreaGroupsChanged()
    {
      if (AudienceAreaGroupsChanged != null) {
        AudienceAreaGroupsChanged(this, new EventArgs());
      }
    }

    /// <summary>
    /// Creates a 10 by 10 bitmap on the first call, filled with SystemColors.GradientActiveCaption,
    /// and returns the same bitmap afterwards. The fill starts at -1 and is 2 pixels larger on each
    /// axis, so the whole bitmap, edges included, is covered.
    /// </summary>
    private static Bitmap GetCheckedBackground()
    {
      if (checkedBackground == null)
      {
        checkedBackground = new Bitmap(10, 10);
        var graphics = Graphics.FromImage(checkedBackground);
        using (var brush =
               new SolidBrush(SystemColors.GradientActiveCaption))
        {
          graphics.FillRectangle(brush, -1, -1, checkedBackground.Width + 2,
            checkedBackground.Height + 2);
        }
      }

      return checkedBackground;
    }

    /// <summary>
    /// Shows the shared tinted background while the mapping button is checked and none while it is
    /// unchecked. SelectionChanged is raised only outside updating, for example on user clicks,
    /// TurnMappingOn or TurnMappingOff.
    /// </summary>
    private void OnMappingButtonCheckStateChanged(object sender, EventArgs e)
    {
      MappingToolStrip.SuspendLayout();
      toolStripButtonMappingOn.BackgroundImage = toolStripButtonMappingOn.Checked ? GetCheckedBackground() : null;
      MappingToolStrip.ResumeLayout();
      if (!updating) {
        OnSelectionChanged();
      }
    }

    private void OnBandwidthChanged(object sender, EventArgs e)
    {
      // The frequency combo is usable only while the selected bandwidth is not Broadband. This
      // runs for programmatic changes too; only SelectionChanged is gated by updating.
      toolStripComboBoxFrequency.Enabled = !((Annotation) toolStripComboBoxBandwidth.SelectedItem).Value.Equals(ScaleMode.Broadband);
      if (!updating) {
        OnSelectionChanged();
      }
    }

    /// <summary>
    /// Only changes made outside updating, such as user picks or the Select methods, raise
    /// SelectionChanged.
    /// </summary>
    private void OnFrequencyChanged(object sender, EventArgs e)
    {
      if (!updating) {
        OnSelectionChanged();
      }
    }

    private void OnRelativeRangeChanged(object sender, EventArgs e)
    {
      if (!updating) {
        OnSelectionChanged();
      }
    }

    private void OnWeightingChanged(object sender, EventArgs e)
    {
      if (!updating) {
        OnSelectionChanged();
      }
    }

    /// <summary>
    /// Refills the bandwidth, frequency and weighting combos for the current mode, and shows the
    /// relative range controls only in advanced mode. Leaving advanced mode unchecks the relative
    /// box, whose handler then disables the range combo.
    /// </summary>
    private void UpdateAdvancedMode()
    {
      updating = true;
      FillBandwidths();
      FillFrequencies();
      FillWeightings();
      toolStripSeparatorBeforeRelative.Visible = advancedMode;
      relativeCheckBox.Visible = advancedMode;
      toolStripLabelRelative.Visible = advancedMode;
      toolStripComboBoxRelativeRange.Visible = advancedMode;
      if (!advancedMode) {
        relativeCheckBox.Checked = false;
      }

      updating = false;
    }

    /// <summary>
    /// ThirdOctave is offered only in advanced mode, and Broadband is always added last, which the
    /// Bandwidth setter's fallback relies on. An empty combo leaves bandwidth at Undefined, meaning
    /// there is nothing to restore. Example: leaving advanced mode with ThirdOctave selected finds
    /// no match and selects Broadband.
    /// </summary>
    private void FillBandwidths()
    {
      var bandwidth = ScaleMode.Undefined;
      if (toolStripComboBoxBandwidth.Items.Count > 0) {
        bandwidth = Bandwidth;
      }

      toolStripComboBoxBandwidth.BeginUpdate();
      toolStripComboBoxBandwidth.Items.Clear();
      if (advancedMode) {
        toolStripComboBoxBandwidth.Items.Add(new Annotation(ScaleMode.ThirdOctave, Strings.ExportThirdOctave));
      }

      toolStripComboBoxBandwidth.Items.AddRange(new object[]
      {
        new Annotation(ScaleMode.OneOctave, Strings.ExportOneOctave),
        new Annotation(ScaleMode.ThreeOctaves, Strings.ExportThreeOctaves),
        new Annotation(ScaleMode.Broadband, Strings.ExportBroadband)
      });
      if (bandwidth != ScaleMode.Undefined) {
        Bandwidth = bandwidth;
      }

      toolStripComboBoxBandwidth.EndUpdate();
    }

    /// <summary>
    /// Lists every band in advanced mode; otherwise it lists one band per octave, starting at the
    /// middle band of the first octave. Each item is inserted at the front, so the list ends in
    /// descending band order. Example: with BandsPerOctave 3, the loop starts at (3 - 1) / 2 = 1
    /// and visits bands 1, 4, 7 and so on; with bandStep 1 it starts at 0.
    /// </summary>
    private void FillFrequencies()
    {
      if (frequencyResolution != null)
      {
        toolStripComboBoxFrequency.BeginUpdate();
        // -1 marks that there is no previous frequency; the restore below runs only for a positive
        // value.
        var previousFrequency = -1d;
        if (toolStripComboBoxFrequency.Items.Count > 0) {
          previousFrequency = Frequency;
        }

        toolStripComboBoxFrequency.Items.Clear();
        var bandStep = advancedMode ? 1 : frequencyResolution.BandsPerOctave;
        for (var i = (bandStep - 1) / 2; i < frequencyResolution.BandCount; i += bandStep)
        {
          toolStripComboBoxFrequency.Items.Insert(0,
            new LabeledValue(frequencyResolution.NominalFrequencyOfBand(i), frequencyResolution.FormatFrequency(i, true)));
        }

        if (previousFrequency > 0d) {
          Frequency = previousFrequency;
        } else {
          // With no previous frequency, the index is derived from IndexOfFrequency(1000.0) as
          // (index - (bandStep - 1) / 2) / bandStep. Example: band 16 with bandStep 3 gives (16 -
          // 1) / 3 = 5; with bandStep 1 the result is the band index itself.
          toolStripComboBoxFrequency.SelectedIndex =
            (frequencyResolution.IndexOfFrequency(1000.0) - (bandStep - 1) / 2) / bandStep;
        }

        toolStripComboBoxFrequency.EndUpdate();
      }
    }

    /// <summary>
    /// DirectSplZ and DirectSplAWeighted are always offered, and SnRatio only in advanced mode. The
    /// Weighting getter converts the selected index, so its result depends on this order. The
    /// earlier choice is restored, or index 0 is selected when that choice is gone.
    /// </summary>
    private void FillWeightings()
    {
      var weighting = Weighting;
      toolStripComboBoxWeighting.BeginUpdate();
      toolStripComboBoxWeighting.Items.Clear();
      toolStripComboBoxWeighting.Items.Add(new Annotation(PlaybackState.DirectSplZ, Strings.MappingWeightingDirectSplZ));
      toolStripComboBoxWeighting.Items.Add(new Annotation(PlaybackState.DirectSplAWeighted, Strings.MappingWeightingDirectSplAWeight));
      if (advancedMode) {
        toolStripComboBoxWeighting.Items.Add(new Annotation(PlaybackState.SnRatio, Strings.MappingWeightingSnRatio));
      }

      Weighting = weighting;
      toolStripComboBoxWeighting.EndUpdate();
    }

    private void ShowSourcesDropDown()
    {
      toolStripSplitButtonSources.ShowDropDown();
    }

    private void ShowAreasDropDown()
    {
      toolStripSplitButtonAreas.ShowDropDown();
    }

    /// <summary>
    /// Sets the source button text: TextNoSource when none is checked, TextAllSources with the
    /// count when all are, otherwise Text1Of2 with the checked count and the total. In that partial
    /// case, and only when groups are enabled in settings, a matching group's name is put in front.
    /// Example: 2 of 5 checked with a matching group Front gives "Front (" plus the Text1Of2 text
    /// plus ")".
    /// </summary>
    private void UpdateSourcesText()
    {
      var count = sourceMenuItems.Count;
      var checkedCount = sourceMenuItems.Count(item => item.Checked);
      if (checkedCount == 0)
      {
        toolStripSplitButtonSources.Text = Strings.TextNoSource;
        return;
      }

      if (count > 0 && checkedCount == count)
      {
        toolStripSplitButtonSources.Text = string.Format(Strings.TextAllSources, count);
        return;
      }

      toolStripSplitButtonSources.Text = string.Format(Strings.Text1Of2, checkedCount, count);
      if (MainForm.Settings2.EnableSoundSourceGroups)
      {
        var group = GuidGroup.FindMatching(SoundSourceGroups, SelectedSoundSources);
        if (group != null) {
          toolStripSplitButtonSources.Text =
            $"{group.Name} ({toolStripSplitButtonSources.Text})";
        }
      }
    }

    /// <summary>
    /// Follows the same rules as UpdateSourcesText, applied to areas and audience area groups.
    /// </summary>
    private void UpdateAreasText()
    {
      var count = areaMenuItems.Count;
      var checkedCount = areaMenuItems.Count(item => item.Checked);
      if (checkedCount == 0)
      {
        toolStripSplitButtonAreas.Text = Strings.TextNoArea;
        return;
      }

      if (count > 0 && checkedCount == count)
      {
        toolStripSplitButtonAreas.Text = string.Format(Strings.TextAllAreas, count);
        return;
      }

      toolStripSplitButtonAreas.Text = string.Format(Strings.Text1Of2, checkedCount, count);
      if (MainForm.Settings2.EnableAudienceAreaGroups)
      {
        var group = AudienceAreaGroup.FindMatching(AudienceAreaGroups, SelectedAudienceAreas);
        if (group != null) {
          toolStripSplitButtonAreas.Text =
            $"{group.Name} ({toolStripSplitButtonAreas.Text})";
        }
      }
    }

    /// <summary>
    /// CheckOnClick lets WinForms toggle the check before Click is raised, so OnSourceItemClick
    /// already sees the new state.
    /// </summary>
    private ToolStripMenuItem CreateSourceMenuItem(ISoundSourceItem source)
    {
      var toolStripMenuItem = new ToolStripMenuItem
      {
        Text = source.Label,
        Tag = source,
        CheckOnClick = true
      };
      toolStripMenuItem.Click += new EventHandler(OnSourceItemClick);
      return toolStripMenuItem;
    }

    /// <summary>
    /// The zone's Tag is its AudienceZone; OnAreasDropDownOpening and the by-name zone methods read
    /// its Label from there.
    /// </summary>
    private ToolStripMenuItem CreateZoneMenuItem(AudienceZone zone)
    {
      var toolStripMenuItem = new ToolStripMenuItem
      {
        Text = zone.Label,
        Tag = zone,
        CheckOnClick = true
      };
      toolStripMenuItem.Click += new EventHandler(OnZoneItemClick);
      return toolStripMenuItem;
    }

    /// <summary>
    /// The area's Tag is its IShapeModel, which SelectedAudienceAreas and ApplyAreaGroup read back.
    /// </summary>
    private ToolStripMenuItem CreateAreaMenuItem(IShapeModel area)
    {
      var toolStripMenuItem = new ToolStripMenuItem
      {
        Text = area.Label,
        Tag = area,
        CheckOnClick = true
      };
      toolStripMenuItem.Click += new EventHandler(OnAreaItemClick);
      return toolStripMenuItem;
    }

    /// <summary>
    /// Group items do not toggle on click. Checked is set once here to whether the group matches
    /// the current selection exactly, and OnSourceGroupClick uses it to tell a repeated click from
    /// a new choice.
    /// </summary>
    private ToolStripMenuItem CreateSourceGroupMenuItem(GuidGroup group)
    {
      var toolStripMenuItem = new ToolStripMenuItem
      {
        Text = group.Name,
        CheckOnClick = false,
        Tag = group,
        Checked = group.MatchesExactly(SelectedSoundSources)
      };
      toolStripMenuItem.Click += new EventHandler(OnSourceGroupClick);
      return toolStripMenuItem;
    }

    private ToolStripMenuItem CreateAreaGroupMenuItem(AudienceAreaGroup group)
    {
      var toolStripMenuItem = new ToolStripMenuItem
      {
        Text = group.Name,
        CheckOnClick = false,
        Tag = group,
        Checked = group.MatchesExactly(SelectedAudienceAreas)
      };
      toolStripMenuItem.Click += new EventHandler(OnAreaGroupClick);
      return toolStripMenuItem;
    }

    /// <summary>
    /// The Tag holds the group to delete; the text is TextRemoveSoundSourceGroup formatted with the
    /// group's name.
    /// </summary>
    private ToolStripMenuItem CreateRemoveSourceGroupMenuItem(GuidGroup group)
    {
      var toolStripMenuItem = new ToolStripMenuItem
      {
        Text = string.Format(Strings.TextRemoveSoundSourceGroup, group.Name),
        Tag = group
      };
      toolStripMenuItem.Click += new EventHandler(OnRemoveSourceGroupClick);
      return toolStripMenuItem;
    }

    private ToolStripMenuItem CreateRemoveAreaGroupMenuItem(AudienceAreaGroup group)
    {
      var toolStripMenuItem = new ToolStripMenuItem
      {
        Text = string.Format(Strings.TextRemoveAudienceAreaGroup, group.Name),
        Tag = group
      };
      toolStripMenuItem.Click += new EventHandler(OnRemoveAreaGroupClick);
      return toolStripMenuItem;
    }

    private void OnRemoveSourceGroupClick(object sender, EventArgs e)
    {
      // Removes the group by reference and refreshes the button text, since the removed group may
      // have supplied the name in front. The group item in the sources drop-down is rebuilt the
      // next time it opens.
      SoundSourceGroups.Remove((sender as ToolStripMenuItem).Tag as GuidGroup);
      UpdateSourcesText();
      OnSoundSourceGroupsChanged();
    }

    private void OnRemoveAreaGroupClick(object sender, EventArgs e)
    {
      AudienceAreaGroups.Remove((sender as ToolStripMenuItem).Tag as AudienceAreaGroup);
      UpdateAreasText();
      OnAudienceAreaGroupsChanged();
    }

    /// <summary>
    /// When the clicked group already matches the selection, nothing is applied and the drop-down
    /// is only reopened. Otherwise the group's sources become the selection, and SelectionChanged
    /// is raised at once rather than scheduled.
    /// </summary>
    private void OnSourceGroupClick(object sender, EventArgs e)
    {
      var toolStripMenuItem = sender as ToolStripMenuItem;
      if (toolStripMenuItem.Checked)
      {
        ShowSourcesDropDown();
        return;
      }

      ApplySourceGroup(toolStripMenuItem.Tag as GuidGroup);
      UpdateSourcesText();
      OnSelectionChanged();
    }

    /// <summary>
    /// Follows the OnSourceGroupClick flow for area groups; ApplyAreaGroup also refreshes the zone
    /// checks.
    /// </summary>
    private void OnAreaGroupClick(object sender, EventArgs e)
    {
      var toolStripMenuItem = sender as ToolStripMenuItem;
      if (toolStripMenuItem.Checked)
      {
        ShowAreasDropDown();
        return;
      }

      ApplyAreaGroup(toolStripMenuItem.Tag as AudienceAreaGroup);
      UpdateAreasText();
      OnSelectionChanged();
    }

    private void ApplySourceGroup(GuidGroup group)
    {
      // Checks exactly the sources the group reports through ContainsItem and unchecks the rest,
      // so sources outside the group are cleared.
      foreach (var toolStripMenuItem in sourceMenuItems) {
        toolStripMenuItem.Checked = group.ContainsItem(toolStripMenuItem.Tag as ISoundSourceItem);
      }
    }

    private void ApplyAreaGroup(AudienceAreaGroup group)
    {
      foreach (var toolStripMenuItem in areaMenuItems) {
        toolStripMenuItem.Checked = group.ContainsItem(toolStripMenuItem.Tag as IShapeModel);
      }

      // Keeps the zone items' three-state checks in line with the areas just set.
      UpdateZoneCheckStates();
    }

    /// <summary>
    /// Each zone shows Checked, Unchecked or Indeterminate after the check states of its areas.
    /// </summary>
    private void UpdateZoneCheckStates()
    {
      foreach (var toolStripMenuItem2 in zoneMenuItems)
      {
        var checkedCount = 0;
        var uncheckedCount = 0;
        foreach (var o in toolStripMenuItem2.DropDownItems)
        {
          var toolStripMenuItem3 = (ToolStripMenuItem) o;
          if (toolStripMenuItem3.Checked) {
            checkedCount++;
          } else {
            uncheckedCount++;
          }
        }

        // Example: a zone with 2 checked areas and 1 unchecked area is Indeterminate. A zone with
        // no areas has checkedCount 0 and shows Unchecked.
        if (checkedCount == 0) {
          toolStripMenuItem2.CheckState = CheckState.Unchecked;
        } else if (uncheckedCount == 0) {
          toolStripMenuItem2.CheckState = CheckState.Checked;
        } else {
          toolStripMenuItem2.CheckState = CheckState.Indeterminate;
        }
      }
    }

    /// <summary>
    /// Runs after WinForms has toggled the item. It reopens the drop-down, which closes on a click,
    /// so several sources can be changed in a row, then schedules SelectionChanged.
    /// SetSourceChecked calls it with a null sender, which is never read.
    /// </summary>
    private void OnSourceItemClick(object sender, EventArgs e)
    {
      ShowSourcesDropDown();
      UpdateSourcesText();
      DispatchSelectionChanged();
    }

    private void OnAreaItemClick(object sender, EventArgs e)
    {
      // Reopens both the areas drop-down and the zone submenu owning the clicked area. The zone's
      // own check is not updated here; OnAreasDropDownOpening recomputes it.
      ShowAreasDropDown();
      ((sender as ToolStripMenuItem).OwnerItem as ToolStripMenuItem).ShowDropDown();
      UpdateAreasText();
      DispatchSelectionChanged();
    }

    private void OnZoneItemClick(object sender, EventArgs e)
    {
      // CheckOnClick has already toggled the zone item. A Checked zone checks all its areas and an
      // Unchecked zone clears them; any other state leaves the areas alone. The drop-down is then
      // closed and reopened, and SelectionChanged is scheduled.
      var toolStripMenuItem = sender as ToolStripMenuItem;
      if (toolStripMenuItem != null)
      {
        foreach (var o in toolStripMenuItem.DropDownItems)
        {
          var toolStripMenuItem2 = (ToolStripMenuItem) o;
          if (toolStripMenuItem.CheckState == CheckState.Checked)
          {
            toolStripMenuItem2.Checked = true;
            continue;
          }

          if (toolStripMenuItem.CheckState == CheckState.Unchecked) {
            toolStripMenuItem2.Checked = false;
          }
        }

        toolStripSplitButtonAreas.HideDropDown();
        ShowAreasDropDown();
        UpdateAreasText();
        DispatchSelectionChanged();
      }
    }

    /// <summary>
    /// If the All item shows Checked, every source is unchecked; if it shows Unchecked or
    /// Indeterminate, every source is checked. SelectionChanged is scheduled only if some item
    /// actually changed.
    /// </summary>
    private void OnAllSourcesClick(object sender, EventArgs e)
    {
      var @checked = allSourcesToolStripMenuItem1.CheckState != CheckState.Checked;
      var changed = false;
      foreach (var toolStripMenuItem in sourceMenuItems)
      {
        if (toolStripMenuItem.Checked == @checked) {
          continue;
        }

        toolStripMenuItem.Checked = @checked;
        changed = true;
      }

      ShowSourcesDropDown();
      UpdateSourcesText();
      if (changed) {
        DispatchSelectionChanged();
      }
    }

    /// <summary>
    /// Before the menu shows, it enables All and its separator only when sources exist, and
    /// refreshes each item's text from its source's current Label. It then sets All's three-state
    /// check and rebuilds the group items. With no sources, both flags stay true and Unchecked
    /// wins, because it is assigned last.
    /// </summary>
    private void OnSourcesDropDownOpening(object sender, EventArgs e)
    {
      allSourcesToolStripMenuItem1.Enabled = sourceMenuItems != null && sourceMenuItems.Count > 0;
      separatorAboveSources.Visible = allSourcesToolStripMenuItem1.Enabled;
      var allChecked = true;
      var noneChecked = true;
      foreach (var toolStripMenuItem in sourceMenuItems)
      {
        toolStripMenuItem.Text =
          (toolStripMenuItem.Tag as ISoundSourceItem).Label;
        if (toolStripMenuItem.Checked) {
          noneChecked = false;
        } else {
          allChecked = false;
        }
      }

      var checkState = CheckState.Indeterminate;
      if (allChecked) {
        checkState = CheckState.Checked;
      }

      if (noneChecked) {
        checkState = CheckState.Unchecked;
      }

      allSourcesToolStripMenuItem1.CheckState = checkState;
      UpdateSourceGroupItems();
    }

    /// <summary>
    /// Unhooks and removes the previous group items, drops groups whose Guids list is empty, and
    /// re-sorts the rest by name. The group and management entries are hidden when groups are
    /// disabled in settings or there is at most one source. Otherwise one item per group goes right
    /// after separatorAboveGroups, which is visible only when a group exists.
    /// </summary>
    private void UpdateSourceGroupItems()
    {
      foreach (var toolStripMenuItem in sourceGroupMenuItems)
      {
        toolStripMenuItem.Click -=
          new EventHandler(OnSourceGroupClick);
        toolStripSplitButtonSources.DropDownItems.Remove(toolStripMenuItem);
      }

      // Walks backwards so RemoveAt never shifts entries not yet visited.
      for (var i = SoundSourceGroups.Count - 1; i >= 0; i--)
      {
        if (SoundSourceGroups[i].Guids.Count == 0) {
          SoundSourceGroups.RemoveAt(i);
        }
      }

      SoundSourceGroups.Sort(GuidGroup.CompareByName);
      if (!MainForm.Settings2.EnableSoundSourceGroups || sourceMenuItems.Count <= 1)
      {
        separatorAboveGroupManagement.Visible = false;
        separatorAboveGroups.Visible = false;
        manageGroupsToolStripMenuItem.Visible = false;
        return;
      }

      separatorAboveGroupManagement.Visible = true;
      manageGroupsToolStripMenuItem.Visible = true;
      separatorAboveGroups.Visible = SoundSourceGroups.Count > 0;
      int separatorIndex = toolStripSplitButtonSources.DropDownItems.IndexOf(separatorAboveGroups);
      for (var j = 0; j < SoundSourceGroups.Count; j++)
      {
        var toolStripMenuItem2 = CreateSourceGroupMenuItem(SoundSourceGroups[j]);
        sourceGroupMenuItems.Add(toolStripMenuItem2);
        toolStripSplitButtonSources.DropDownItems.Insert(separatorIndex + 1 + j, toolStripMenuItem2);
      }
    }

    /// <summary>
    /// Mirrors UpdateSourceGroupItems, for audience area groups and area items.
    /// </summary>
    private void UpdateAreaGroupItems()
    {
      foreach (var toolStripMenuItem in areaGroupMenuItems)
      {
        toolStripMenuItem.Click -=
          new EventHandler(OnAreaGroupClick);
        toolStripSplitButtonAreas.DropDownItems.Remove(toolStripMenuItem);
      }

      for (var i = AudienceAreaGroups.Count - 1; i >= 0; i--)
      {
        if (AudienceAreaGroups[i].Guids.Count == 0) {
          AudienceAreaGroups.RemoveAt(i);
        }
      }

      AudienceAreaGroups.Sort(AudienceAreaGroup.CompareByName);
      if (!MainForm.Settings2.EnableAudienceAreaGroups || areaMenuItems.Count <= 1)
      {
        separatorAboveAreaGroupManagement.Visible = false;
        separatorAboveAreaGroups.Visible = false;
        manageAreaGroupsToolStripMenuItem.Visible = false;
        return;
      }

      separatorAboveAreaGroupManagement.Visible = true;
      manageAreaGroupsToolStripMenuItem.Visible = true;
      separatorAboveAreaGroups.Visible = AudienceAreaGroups.Count > 0;
      int separatorIndex = toolStripSplitButtonAreas.DropDownItems.IndexOf(separatorAboveAreaGroups);
      for (var j = 0; j < AudienceAreaGroups.Count; j++)
      {
        var toolStripMenuItem2 = CreateAreaGroupMenuItem(AudienceAreaGroups[j]);
        areaGroupMenuItems.Add(toolStripMenuItem2);
        toolStripSplitButtonAreas.DropDownItems.Insert(separatorIndex + 1 + j, toolStripMenuItem2);
      }
    }

    private void OnSourcesDropDownClosed(object sender, EventArgs e)
    {
      UpdateSourcesText();
    }

    /// <summary>
    /// The submenu's first two items are the save item and its separator; everything from index 2
    /// on is a remove item, rebuilt here as one item per group. Saving is enabled only for a
    /// partial selection, e.g. 2 of 5 sources, not 0 or 5. The save item reads as rename when a
    /// group already matches the selection.
    /// </summary>
    private void OnManageSourceGroupsDropDownOpening(object sender, EventArgs e)
    {
      var selected = SelectedSoundSources;
      saveCurrentSelectionToolStripMenuItem.Enabled = selected.Count > 0 && selected.Count < sourceMenuItems.Count;
      separatorAboveRemoveGroups.Visible = SoundSourceGroups.Count > 0;
      while (manageGroupsToolStripMenuItem.DropDownItems.Count > 2)
      {
        manageGroupsToolStripMenuItem.DropDownItems[2].Click -= new EventHandler(OnRemoveSourceGroupClick);
        manageGroupsToolStripMenuItem.DropDownItems.RemoveAt(2);
      }

      for (var i = 0; i < SoundSourceGroups.Count; i++) {
        manageGroupsToolStripMenuItem.DropDownItems.Insert(2 + i, CreateRemoveSourceGroupMenuItem(SoundSourceGroups[i]));
      }

      var group = GuidGroup.FindMatching(SoundSourceGroups, selected);
      saveCurrentSelectionToolStripMenuItem.Text = group == null ? Strings.LabelStoreCurrentSourceGroup : Strings.LabelRenameCurrentSourceGroup;
    }

    /// <summary>
    /// Repeats the name dialog until the user cancels or enters a name no other group uses;
    /// DialogResult.Yes only serves as the loop's exit marker. A group that matches the selection
    /// is renamed. Otherwise a new group is built from the selected sources' identifiers and sorted
    /// in by name.
    /// </summary>
    private void OnSaveSourceGroupClick(object sender, EventArgs e)
    {
      var selected = SelectedSoundSources;
      var group = GuidGroup.FindMatching(SoundSourceGroups, selected);
      var text = group == null ? "" : group.Name;
      var dialogResult = DialogResult.None;
      do
      {
        var form = new SaveSoundSourceGroupForm();
        form.GroupName = text;
        dialogResult = form.ShowDialog(this);
        if (dialogResult == DialogResult.OK)
        {
          text = form.GroupName;
          var nameInUse = false;
          // The group being renamed is skipped, so keeping its own name is no clash. Example: with
          // groups Front and Rear, renaming Front to Rear shows the message and reopens the dialog
          // prefilled with Rear.
          for (var i = 0; i < SoundSourceGroups.Count; i++)
          {
            if (soundSourceGroups[i] != group && soundSourceGroups[i].Name == text)
            {
              ShowMessage(Strings.ErrorSoundSourceGroupNameInUse,
                MainForm.ProductTitle, s4gi.MessageIconKind.Critical, s4gi.MessageButtonsKind.Ok);
              nameInUse = true;
            }
          }

          if (!nameInUse)
          {
            if (group != null)
            {
              group.Name = text;
            }
            else
            {
              var newGroup = new GuidGroup();
              newGroup.Name = text;
              for (var j = 0; j < selected.Count; j++) {
                newGroup.Guids.Add(selected[j].Identifier);
              }

              soundSourceGroups.Add(newGroup);
              soundSourceGroups.Sort(GuidGroup.CompareByName);
            }
            OnSoundSourceGroupsChanged();
            dialogResult = DialogResult.Yes;
          }
        }
        else
        {
          dialogResult = DialogResult.Yes;
        }
      } while (dialogResult != DialogResult.Yes);

      UpdateSourcesText();
    }

    /// <summary>
    /// Creates the message dialog through ServiceLocator.GetCurrent() and shows it with the given
    /// text, caption, icon and buttons.
    /// </summary>
    private static void ShowMessage(string message, string caption, s4gi.MessageIconKind icon, s4gi.MessageButtonsKind buttons)
    {
      var dialog = ServiceLocator.GetCurrent().Create<s4gi.MessageBoxDialogBase>();
      dialog.Text = message;
      dialog.Caption = caption;
      dialog.Icon = icon;
      dialog.Buttons = buttons;
      dialog.Show();
    }

    private void OnAreasDropDownClosed(object sender, EventArgs e)
    {
      UpdateAreasText();
    }

    /// <summary>
    /// Works like OnSourcesDropDownOpening, but first recomputes each zone's three-state check from
    /// its areas. The All state then comes from the flat area list, and the area group items are
    /// rebuilt last.
    /// </summary>
    private void OnAreasDropDownOpening(object sender, EventArgs e)
    {
      allAreasToolStripMenuItem.Enabled = areaMenuItems != null && areaMenuItems.Count > 0;
      separatorAboveZones.Visible = allAreasToolStripMenuItem.Enabled;
      var allChecked = true;
      var noneChecked = true;
      foreach (var toolStripMenuItem in zoneMenuItems)
      {
        toolStripMenuItem.Text =
          (toolStripMenuItem.Tag as AudienceZone).Label;
        var checkedCount = 0;
        var uncheckedCount = 0;
        foreach (var o in toolStripMenuItem.DropDownItems)
        {
          var toolStripMenuItem2 = (ToolStripMenuItem) o;
          if (toolStripMenuItem2.Checked) {
            checkedCount++;
          } else {
            uncheckedCount++;
          }
        }

        if (checkedCount == 0) {
          toolStripMenuItem.CheckState = CheckState.Unchecked;
        } else if (uncheckedCount == 0) {
          toolStripMenuItem.CheckState = CheckState.Checked;
        } else {
          toolStripMenuItem.CheckState = CheckState.Indeterminate;
        }
      }

      foreach (var toolStripMenuItem3 in areaMenuItems)
      {
        toolStripMenuItem3.Text =
          (toolStripMenuItem3.Tag as IShapeModel).Label;
        if (toolStripMenuItem3.Checked) {
          noneChecked = false;
        } else {
          allChecked = false;
        }
      }

      var checkState = CheckState.Indeterminate;
      if (allChecked) {
        checkState = CheckState.Checked;
      }

      if (noneChecked) {
        checkState = CheckState.Unchecked;
      }

      allAreasToolStripMenuItem.CheckState = checkState;
      UpdateAreaGroupItems();
    }

    /// <summary>
    /// Uses the same toggle rule as OnAllSourcesClick, but SelectionChanged is raised at once
    /// rather than scheduled. Zone checks are left for the next drop-down opening to recompute.
    /// </summary>
    private void OnAllAreasClick(object sender, EventArgs e)
    {
      var @checked = allAreasToolStripMenuItem.CheckState != CheckState.Checked;
      var changed = false;
      foreach (var toolStripMenuItem in areaMenuItems)
      {
        if (toolStripMenuItem.Checked == @checked) {
          continue;
        }

        toolStripMenuItem.Checked = @checked;
        changed = true;
      }

      if (changed) {
        OnSelectionChanged();
      }

      ShowAreasDropDown();
      UpdateAreasText();
    }

    /// <summary>
    /// Mirrors OnManageSourceGroupsDropDownOpening for audience area groups, again keeping the
    /// first two submenu items.
    /// </summary>
    private void OnManageAreaGroupsDropDownOpening(object sender, EventArgs e)
    {
      var selected = SelectedAudienceAreas;
      saveCurrentAreaSelectionToolStripMenuItem.Enabled = selected.Count > 0 && selected.Count < areaMenuItems.Count;
      separatorAboveRemoveAreaGroups.Visible = AudienceAreaGroups.Count > 0;
      while (manageAreaGroupsToolStripMenuItem.DropDownItems.Count > 2)
      {
        manageAreaGroupsToolStripMenuItem.DropDownItems[2].Click -= new EventHandler(OnRemoveAreaGroupClick);
        manageAreaGroupsToolStripMenuItem.DropDownItems.RemoveAt(2);
      }

      for (var i = 0; i < AudienceAreaGroups.Count; i++) {
        manageAreaGroupsToolStripMenuItem.DropDownItems.Insert(2 + i, CreateRemoveAreaGroupMenuItem(AudienceAreaGroups[i]));
      }

      var group = AudienceAreaGroup.FindMatching(AudienceAreaGroups, selected);
      saveCurrentAreaSelectionToolStripMenuItem.Text = group == null ? Strings.LabelStoreCurrentAreaGroup : Strings.LabelRenameCurrentAreaGroup;
    }

    /// <summary>
    /// Runs the same dialog loop as OnSaveSourceGroupClick, with the same SaveSoundSourceGroupForm;
    /// new groups are built from the selected areas' identifiers.
    /// </summary>
    private void OnSaveAreaGroupClick(object sender, EventArgs e)
    {
      var selected = SelectedAudienceAreas;
      var group = AudienceAreaGroup.FindMatching(AudienceAreaGroups, selected);
      var text = group == null ? "" : group.Name;
      DialogResult dialogResult;
      do
      {
        var dialog = new SaveSoundSourceGroupForm();
        dialog.GroupName = text;
        dialogResult = dialog.ShowDialog(this);
        if (dialogResult == DialogResult.OK)
        {
          text = dialog.GroupName;
          var nameInUse = false;
          for (var i = 0; i < AudienceAreaGroups.Count; i++)
          {
            if (audienceAreaGroups[i] != group && audienceAreaGroups[i].Name == text)
            {
              ShowMessage(Strings.ErrorAudienceAreaGroupNameInUse,
                MainForm.ProductTitle, s4gi.MessageIconKind.Critical, s4gi.MessageButtonsKind.Ok);
              nameInUse = true;
            }
          }

          if (!nameInUse)
          {
            if (group != null)
            {
              group.Name = text;
            }
            else
            {
              var newGroup = new AudienceAreaGroup();
              newGroup.Name = text;
              for (var j = 0; j < selected.Count; j++) {
                newGroup.Guids.Add(selected[j].Identifier);
              }

              audienceAreaGroups.Add(newGroup);
              audienceAreaGroups.Sort(AudienceAreaGroup.CompareByName);
            }
            OnAudienceAreaGroupsChanged();
            dialogResult = DialogResult.Yes;
          }
        }
        else
        {
          dialogResult = DialogResult.Yes;
        }
      } while (dialogResult != DialogResult.Yes);

      UpdateAreasText();
    }

    /// <summary>
    /// Sets the button outside updating, so a real change raises SelectionChanged through
    /// OnMappingButtonCheckStateChanged.
    /// </summary>
    public void TurnMappingOn()
    {
      toolStripButtonMappingOn.Checked = true;
    }

    public void TurnMappingOff()
    {
      toolStripButtonMappingOn.Checked = false;
    }

    /// <summary>
    /// Unlike the Weighting setter, a changed selection here raises SelectionChanged through the
    /// combo handler, and a value with no item throws ArgumentException.
    /// </summary>
    public void SelectWeighting(PlaybackState weighting)
    {
      SelectComboItem<Annotation, object>(weighting, toolStripComboBoxWeighting, item => item.Value);
    }

    public void SelectFrequencyLabel(string label)
    {
      // Matches by the item's label text, not by its frequency value.
      SelectComboItem<LabeledValue, string>(label, toolStripComboBoxFrequency, item => item.Label);
    }

    public void SelectBandwidth(ScaleMode bandwidth)
    {
      SelectComboItem<Annotation, object>(bandwidth, toolStripComboBoxBandwidth, item => item.Value);
    }

    public void SetRelativeChecked(bool isChecked)
    {
      // Sets the box outside updating, so a change raises SelectionChanged and also toggles the
      // range combo.
      relativeCheckBox.Checked = isChecked;
    }

    public void SelectRelativeRange(int range)
    {
      SelectComboItem<Annotation, object>(range, toolStripComboBoxRelativeRange, item => item.Value);
    }

    /// <summary>
    /// Finds the single item whose selected value Equals the given value and selects it;
    /// SingleOrDefault throws if several items match. With no match, it throws ArgumentException
    /// listing the available values comma-separated. Example: ranges 6, 10 and 20 with value 15
    /// give "15 is an invalid value (available were 6,10,20)".
    /// </summary>
    private static void SelectComboItem<TItem, TValue>(TValue value, ToolStripComboBox comboBox,
      Func<TItem, TValue> valueSelector)
    {
      var items = comboBox.Items.Cast<TItem>().ToArray();
      var match = items.SingleOrDefault(item => valueSelector(item).Equals(value));
      if (match == null)
      {
        throw new ArgumentException(
          string.Format("{0} is an invalid value (available were {1})", value,
            items.Select(item => string.Format("{0}", valueSelector(item)))
              .Aggregate((first, second) => string.Format("{0},{1}", first, second))));
      }

      var index = comboBox.Items.IndexOf(match);
      comboBox.SelectedIndex = index;
    }

    public void CheckSourceByName(string name)
    {
      SetSourceChecked(name, true);
    }

    public void UncheckSourceByName(string name)
    {
      SetSourceChecked(name, false);
    }

    /// <summary>
    /// Throws ArgumentException when no known source has the label; Single then requires exactly
    /// one source with that label. The matching item is set directly, and OnSourceItemClick does
    /// the follow-up, so SelectionChanged is scheduled rather than raised at once.
    /// </summary>
    private void SetSourceChecked(string name, bool isChecked)
    {
      if (!knownSources.Select(source => source.Label).Contains(name))
      {
        throw new ArgumentException("There is no source with this name.");
      }

      var target = knownSources.Single(source => source.Label == name);
      sourceMenuItems.Single(item => item.Tag == target).Checked = isChecked;
      OnSourceItemClick(null, EventArgs.Empty);
    }

    /// <summary>
    /// Requires exactly one zone with the label. It unchecks that zone and clears all its areas
    /// through ApplyZoneCheckState, then refreshes the text and raises SelectionChanged.
    /// </summary>
    public void UncheckZoneByName(string name)
    {
      if (!zoneMenuItems.Select(item => ((AudienceZone) item.Tag).Label).Contains(name))
      {
        throw new ArgumentException("There is no zone with this name.");
      }

      var toolStripMenuItem = zoneMenuItems.Single(item =>
        ((AudienceZone) item.Tag).Label == name);
      toolStripMenuItem.Checked = false;
      ApplyZoneCheckState(toolStripMenuItem, new EventArgs());
      UpdateAreasText();
      OnSelectionChanged();
    }

    /// <summary>
    /// Same as UncheckZoneByName, but checks the zone and all its areas.
    /// </summary>
    public void CheckZoneByName(string name)
    {
      if (!zoneMenuItems.Select(item => ((AudienceZone) item.Tag).Label).Contains(name))
      {
        throw new ArgumentException("There is no zone with this name.");
      }

      var toolStripMenuItem = zoneMenuItems.Single(
        item => ((AudienceZone) item.Tag).Label == name);
      toolStripMenuItem.Checked = true;
      ApplyZoneCheckState(toolStripMenuItem, new EventArgs());
      UpdateAreasText();
      OnSelectionChanged();
    }

    [Obsolete("INFO (JD): Fitnesse test runner access")]
    public void CheckAreaInZone(string areaName, string zoneName)
    {
      SetAreaInZoneChecked(areaName, zoneName, true);
    }

    [Obsolete("INFO (JD): Fitnesse test runner access")]
    public void UncheckAreaInZone(string areaName, string zoneName)
    {
      SetAreaInZoneChecked(areaName, zoneName, false);
    }

    /// <summary>
    /// Only areas inside the named zone are looked at, so the same label in another zone is left
    /// alone. Every area in that zone with a matching label is set. The zone's own check is not
    /// recomputed here.
    /// </summary>
    private void SetAreaInZoneChecked(string areaName, string zoneName,
      bool isChecked)
    {
      var toolStripMenuItem = zoneMenuItems.SingleOrDefault(
        item => ((AudienceZone) item.Tag).Label == zoneName);
      if (toolStripMenuItem == null)
      {
        throw new
          ArgumentException("There is no zone with this name.");
      }

      foreach (var toolStripMenuItem2 in toolStripMenuItem
                 .DropDownItems)
      {
        var toolStripMenuItem3 = (ToolStripMenuItem) toolStripMenuItem2;
        if (((AreaComparer) toolStripMenuItem3.Tag).Label == areaName) {
          toolStripMenuItem3.Checked = isChecked;
        }
      }

      ShowAreasDropDown();
      UpdateAreasText();
      OnSelectionChanged();
    }

    /// <summary>
    /// Propagates the zone's state to its areas like OnZoneItemClick, but raises SelectionChanged
    /// directly instead of scheduling it. Indeterminate leaves the areas as they are.
    /// </summary>
    private void ApplyZoneCheckState(object sender, EventArgs e)
    {
      var toolStripMenuItem = sender as ToolStripMenuItem;
      if (toolStripMenuItem != null)
      {
        foreach (var o in toolStripMenuItem.DropDownItems)
        {
          var toolStripMenuItem2 = (ToolStripMenuItem) o;
          if (toolStripMenuItem.CheckState == CheckState.Checked)
          {
            toolStripMenuItem2.Checked = true;
            continue;
          }

          if (toolStripMenuItem.CheckState == CheckState.Unchecked) {
            toolStripMenuItem2.Checked = false;
          }
        }

        ShowAreasDropDown();
        UpdateAreasText();
        OnSelectionChanged();
      }
    }

    /// <summary>
    /// Counts all source items, checked or not.
    /// </summary>
    public int GetSourceCount()
    {
      return sourceMenuItems.Count;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null) {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the toolbar in its fixed order: mapping button, weighting, frequency, bandwidth,
    /// relative range, sources, then areas. Each drop-down starts with only its All item, three
    /// separators and its manage item, and runtime items are inserted relative to those separators.
    /// Each manage submenu starts with exactly the save item and a separator, which the management
    /// handlers expect as the first two items.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof(MappingSettingsToolbar));
      MappingToolStrip = new ToolStrip();
      toolStripSeparator3 = new ToolStripSeparator();
      toolStripLabelMappingType = new ToolStripLabel();
      toolStripComboBoxWeighting = new ToolStripComboBox();
      toolStripSeparator1 = new ToolStripSeparator();
      toolStripLabelFrequency = new ToolStripLabel();
      toolStripComboBoxFrequency = new ToolStripComboBox();
      toolStripSeparator2 = new ToolStripSeparator();
      toolStripLabelBandwidth = new ToolStripLabel();
      toolStripComboBoxBandwidth = new ToolStripComboBox();
      toolStripSeparatorBeforeRelative = new ToolStripSeparator();
      toolStripLabelRelative = new ToolStripLabel();
      toolStripComboBoxRelativeRange = new ToolStripComboBox();
      toolStripSeparator5 = new ToolStripSeparator();
      toolStripLabelSoundSource = new ToolStripLabel();
      toolStripSplitButtonSources = new ToolStripDropDownButton();
      allSourcesToolStripMenuItem1 = new ToolStripMenuItem();
      separatorAboveSources = new ToolStripSeparator();
      separatorAboveGroups = new ToolStripSeparator();
      separatorAboveGroupManagement = new ToolStripSeparator();
      manageGroupsToolStripMenuItem = new ToolStripMenuItem();
      saveCurrentSelectionToolStripMenuItem = new ToolStripMenuItem();
      separatorAboveRemoveGroups = new ToolStripSeparator();
      toolStripSeparator4 = new ToolStripSeparator();
      toolStripLabelAudienceAreas = new ToolStripLabel();
      toolStripSplitButtonAreas = new ToolStripDropDownButton();
      allAreasToolStripMenuItem = new ToolStripMenuItem();
      separatorAboveZones = new ToolStripSeparator();
      separatorAboveAreaGroups = new ToolStripSeparator();
      separatorAboveAreaGroupManagement = new ToolStripSeparator();
      manageAreaGroupsToolStripMenuItem = new ToolStripMenuItem();
      saveCurrentAreaSelectionToolStripMenuItem = new ToolStripMenuItem();
      separatorAboveRemoveAreaGroups = new ToolStripSeparator();
      toolStripButtonMappingOn = new ImageToolButton();
      MappingToolStrip.SuspendLayout();
      SuspendLayout();
      resources.ApplyResources(MappingToolStrip, "toolStripMapping");
      MappingToolStrip.Items.AddRange(new ToolStripItem[]
      {
        toolStripButtonMappingOn,
        toolStripSeparator3,
        toolStripLabelMappingType,
        toolStripComboBoxWeighting,
        toolStripSeparator1,
        toolStripLabelFrequency,
        toolStripComboBoxFrequency,
        toolStripSeparator2,
        toolStripLabelBandwidth,
        toolStripComboBoxBandwidth,
        toolStripSeparatorBeforeRelative,
        toolStripLabelRelative,
        toolStripComboBoxRelativeRange,
        toolStripSeparator5,
        toolStripLabelSoundSource,
        toolStripSplitButtonSources,
        toolStripSeparator4,
        toolStripLabelAudienceAreas,
        toolStripSplitButtonAreas
      });
      MappingToolStrip.Name = "toolStripMapping";
      toolStripSeparator3.Name = "toolStripSeparator3";
      resources.ApplyResources(toolStripSeparator3, "toolStripSeparator3");
      toolStripLabelMappingType.Name = "toolStripLabelMappingType";
      resources.ApplyResources(toolStripLabelMappingType, "toolStripLabelMappingType");
      toolStripComboBoxWeighting.DropDownStyle = ComboBoxStyle.DropDownList;
      toolStripComboBoxWeighting.DropDownWidth = 200;
      resources.ApplyResources(toolStripComboBoxWeighting, "toolStripComboBoxWeighting");
      toolStripComboBoxWeighting.Name = "toolStripComboBoxWeighting";
      toolStripComboBoxWeighting.SelectedIndexChanged += new EventHandler(OnWeightingChanged);
      toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
      toolStripLabelFrequency.Name = "toolStripLabelFrequency";
      resources.ApplyResources(toolStripLabelFrequency, "toolStripLabelFrequency");
      toolStripComboBoxFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
      resources.ApplyResources(toolStripComboBoxFrequency, "toolStripComboBoxFrequency");
      toolStripComboBoxFrequency.Name = "toolStripComboBoxFrequency";
      toolStripComboBoxFrequency.SelectedIndexChanged += new EventHandler(OnFrequencyChanged);
      toolStripSeparator2.Name = "toolStripSeparator2";
      resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
      toolStripLabelBandwidth.Name = "toolStripLabelBandwidth";
      resources.ApplyResources(toolStripLabelBandwidth, "toolStripLabelBandwidth");
      toolStripComboBoxBandwidth.DropDownStyle = ComboBoxStyle.DropDownList;
      resources.ApplyResources(toolStripComboBoxBandwidth, "toolStripComboBoxBandwidth");
      toolStripComboBoxBandwidth.Name = "toolStripComboBoxBandwidth";
      toolStripComboBoxBandwidth.SelectedIndexChanged += new EventHandler(OnBandwidthChanged);
      toolStripSeparatorBeforeRelative.Name = "toolStripSeparatorBeforeRelative";
      resources.ApplyResources(toolStripSeparatorBeforeRelative, "toolStripSeparatorBeforeRelative");
      toolStripLabelRelative.Name = "toolStripLabelRelative";
      resources.ApplyResources(toolStripLabelRelative, "toolStripLabelRelative");
      toolStripComboBoxRelativeRange.DropDownStyle = ComboBoxStyle.DropDownList;
      resources.ApplyResources(toolStripComboBoxRelativeRange, "toolStripComboBoxRelativeRange");
      toolStripComboBoxRelativeRange.Name = "toolStripComboBoxRelativeRange";
      toolStripComboBoxRelativeRange.SelectedIndexChanged += new EventHandler(OnRelativeRangeChanged);
      toolStripSeparator5.Name = "toolStripSeparator5";
      resources.ApplyResources(toolStripSeparator5, "toolStripSeparator5");
      toolStripLabelSoundSource.Name = "toolStripLabelSoundSource";
      resources.ApplyResources(toolStripLabelSoundSource, "toolStripLabelSoundSource");
      resources.ApplyResources(toolStripSplitButtonSources, "toolStripSplitButtonSources");
      toolStripSplitButtonSources.DisplayStyle = ToolStripItemDisplayStyle.Text;
      toolStripSplitButtonSources.DropDownItems.AddRange(new ToolStripItem[]
      {
        allSourcesToolStripMenuItem1,
        separatorAboveSources,
        separatorAboveGroups,
        separatorAboveGroupManagement,
        manageGroupsToolStripMenuItem
      });
      toolStripSplitButtonSources.Name = "toolStripSplitButtonSources";
      toolStripSplitButtonSources.DropDownClosed += new EventHandler(OnSourcesDropDownClosed);
      toolStripSplitButtonSources.DropDownOpening += new EventHandler(OnSourcesDropDownOpening);
      allSourcesToolStripMenuItem1.Name = "allSourcesToolStripMenuItem1";
      resources.ApplyResources(allSourcesToolStripMenuItem1, "allSourcesToolStripMenuItem1");
      allSourcesToolStripMenuItem1.Click += new EventHandler(OnAllSourcesClick);
      separatorAboveSources.Name = "separatorAboveSources";
      resources.ApplyResources(separatorAboveSources, "separatorAboveSources");
      separatorAboveGroups.Name = "separatorAboveGroups";
      resources.ApplyResources(separatorAboveGroups, "separatorAboveGroups");
      separatorAboveGroupManagement.Name = "separatorAboveGroupManagement";
      resources.ApplyResources(separatorAboveGroupManagement, "separatorAboveGroupManagement");
      manageGroupsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
      {
        saveCurrentSelectionToolStripMenuItem,
        separatorAboveRemoveGroups
      });
      manageGroupsToolStripMenuItem.Name = "manageGroupsToolStripMenuItem";
      resources.ApplyResources(manageGroupsToolStripMenuItem, "manageGroupsToolStripMenuItem");
      manageGroupsToolStripMenuItem.DropDownOpening += new EventHandler(OnManageSourceGroupsDropDownOpening);
      saveCurrentSelectionToolStripMenuItem.Name = "saveCurrentSelectionToolStripMenuItem";
      resources.ApplyResources(saveCurrentSelectionToolStripMenuItem, "saveCurrentSelectionToolStripMenuItem");
      saveCurrentSelectionToolStripMenuItem.Click += new EventHandler(OnSaveSourceGroupClick);
      separatorAboveRemoveGroups.Name = "separatorAboveRemoveGroups";
      resources.ApplyResources(separatorAboveRemoveGroups, "separatorAboveRemoveGroups");
      toolStripSeparator4.Name = "toolStripSeparator4";
      resources.ApplyResources(toolStripSeparator4, "toolStripSeparator4");
      toolStripLabelAudienceAreas.Name = "toolStripLabelAudienceAreas";
      resources.ApplyResources(toolStripLabelAudienceAreas, "toolStripLabelAudienceAreas");
      resources.ApplyResources(toolStripSplitButtonAreas, "toolStripSplitButtonAreas");
      toolStripSplitButtonAreas.DisplayStyle = ToolStripItemDisplayStyle.Text;
      toolStripSplitButtonAreas.DropDownItems.AddRange(new ToolStripItem[]
      {
        allAreasToolStripMenuItem,
        separatorAboveZones,
        separatorAboveAreaGroups,
        separatorAboveAreaGroupManagement,
        manageAreaGroupsToolStripMenuItem
      });
      toolStripSplitButtonAreas.Name = "toolStripSplitButtonAreas";
      toolStripSplitButtonAreas.DropDownClosed += new EventHandler(OnAreasDropDownClosed);
      toolStripSplitButtonAreas.DropDownOpening += new EventHandler(OnAreasDropDownOpening);
      allAreasToolStripMenuItem.Name = "allAreasToolStripMenuItem";
      resources.ApplyResources(allAreasToolStripMenuItem, "allAreasToolStripMenuItem");
      allAreasToolStripMenuItem.Click += new EventHandler(OnAllAreasClick);
      separatorAboveZones.Name = "separatorAboveZones";
      resources.ApplyResources(separatorAboveZones, "separatorAboveZones");
      separatorAboveAreaGroups.Name = "separatorAboveAreaGroups";
      resources.ApplyResources(separatorAboveAreaGroups, "separatorAboveAreaGroups");
      separatorAboveAreaGroupManagement.Name = "separatorAboveAreaGroupManagement";
      resources.ApplyResources(separatorAboveAreaGroupManagement, "separatorAboveAreaGroupManagement");
      manageAreaGroupsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
      {
        saveCurrentAreaSelectionToolStripMenuItem,
        separatorAboveRemoveAreaGroups
      });
      manageAreaGroupsToolStripMenuItem.Name = "manageAreaGroupsToolStripMenuItem";
      resources.ApplyResources(manageAreaGroupsToolStripMenuItem, "manageAreaGroupsToolStripMenuItem");
      manageAreaGroupsToolStripMenuItem.DropDownOpening += new EventHandler(OnManageAreaGroupsDropDownOpening);
      saveCurrentAreaSelectionToolStripMenuItem.Name = "saveCurrentAreaSelectionToolStripMenuItem";
      resources.ApplyResources(saveCurrentAreaSelectionToolStripMenuItem, "saveCurrentAreaSelectionToolStripMenuItem");
      saveCurrentAreaSelectionToolStripMenuItem.Click += new EventHandler(OnSaveAreaGroupClick);
      separatorAboveRemoveAreaGroups.Name = "separatorAboveRemoveAreaGroups";
      resources.ApplyResources(separatorAboveRemoveAreaGroups, "separatorAboveRemoveAreaGroups");
      toolStripButtonMappingOn.BackColor = SystemColors.Control;
      toolStripButtonMappingOn.CheckOnClick = true;
      toolStripButtonMappingOn.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
      toolStripButtonMappingOn.ForeColor = SystemColors.ControlText;
      resources.ApplyResources(toolStripButtonMappingOn, "toolStripButtonMappingOn");
      toolStripButtonMappingOn.Name = "toolStripButtonMappingOn";
      toolStripButtonMappingOn.ImageKey = "MappingOn";
      toolStripButtonMappingOn.IsTwoStateMode = true;
      toolStripButtonMappingOn.CheckStateChanged += new EventHandler(OnMappingButtonCheckStateChanged);
      Controls.Add(MappingToolStrip);
      Name = "MappingSettingsToolbar";
      resources.ApplyResources(this, "$this");
      MappingToolStrip.ResumeLayout(false);
      MappingToolStrip.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
