using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The auto-splay window of a line array (Licensing.TiltLineBuilder): the cabinets (CabinetNames) with the first and last
    /// one of the range to splay (FirstCabinet, LastCabinet), the receiver sites in front of the array (ReceiverSites, Licensing.IReceiverSite)
    /// with the chosen receivers (SelectedReceivers), the strategy (Strategy), whether the tilt is kept (KeepTilt, the box "Optimise the tilt" unticked) and may be
    /// changed (TiltEditable), and whether the strategy and target sections are open (StrategySectionExpanded, TargetAreasSectionExpanded). Apply raises ApplyRequested, Close
    /// CloseRequested; ShowWindow shows the window and HideWindow hides it. It stands in 002 beside TiltLineBuilder, whose receiver sites it lists.
    /// </summary>
    public class AutoSplayView : Form, s4fgi.ChartViewModel
    {
        private readonly ComboBox firstBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 110, Top = 10, Width = 220 };
        private readonly ComboBox lastBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 110, Top = 40, Width = 220 };
        private readonly CheckBox strategySection = new CheckBox { Text = "Strategy", Left = 10, Top = 72, AutoSize = true };
        private readonly ComboBox strategyBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 110, Top = 70, Width = 220 };
        private readonly CheckBox tiltBox = new CheckBox { Text = "Optimise the tilt", Left = 110, Top = 100, AutoSize = true };
        private readonly CheckBox targetSection = new CheckBox { Text = "Target areas", Left = 10, Top = 130, AutoSize = true };
        private readonly CheckedListBox receiverList = new CheckedListBox { Left = 10, Top = 155, Width = 320, Height = 150, CheckOnClick = true };
        private List<ulong> receiverIds = new List<ulong>();
        private IList<ulong> selectedIds = new List<ulong>();
        private List<string> speakerNames = new List<string>();
        private object sites;

        public AutoSplayView()
        {
            Text = "Auto splay";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new System.Drawing.Size(340, 350);
            Button applyButton = new Button { Text = "Apply", Left = 174, Top = 315, Width = 75 };
            Button closeButton = new Button { Text = "Close", Left = 255, Top = 315, Width = 75 };
            applyButton.Click += (sender, e) => ApplyRequested?.Invoke();
            closeButton.Click += (sender, e) => CloseRequested?.Invoke();
            // Closing the window by its frame hides it like Close; the builder decides what happens next.
            FormClosing += (sender, e) =>
            {
                if (e.CloseReason != CloseReason.UserClosing) return;
                e.Cancel = true;
                CloseRequested?.Invoke();
            };
            strategyBox.Items.AddRange(Enum.GetValues(typeof(s4fgi.AutoSplayStrategy)).Cast<object>().ToArray());
            strategySection.CheckedChanged += (sender, e) => strategyBox.Visible = tiltBox.Visible = strategySection.Checked;
            targetSection.CheckedChanged += (sender, e) => receiverList.Visible = targetSection.Checked;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "First cabinet", Left = 10, Top = 13, AutoSize = true }, firstBox,
                new Label { Text = "Last cabinet", Left = 10, Top = 43, AutoSize = true }, lastBox,
                strategySection, strategyBox, tiltBox, targetSection, receiverList, applyButton, closeButton
            });
        }

        public event Action ApplyRequested;

        public event Action CloseRequested;

        public void HideWindow()
        {
            Hide();
        }

        public void ShowWindow()
        {
            Show();
        }

        public List<string> CabinetNames
        {
            get { return speakerNames; }
            set
            {
                speakerNames = value;
                firstBox.Items.Clear();
                lastBox.Items.Clear();
                firstBox.Items.AddRange(value.Cast<object>().ToArray());
                lastBox.Items.AddRange(value.Cast<object>().ToArray());
            }
        }

        /// <summary>
        /// The index of the first cabinet; -1 when none is chosen.
        /// </summary>
        public int FirstCabinet
        {
            get { return firstBox.SelectedIndex; }
            set { firstBox.SelectedIndex = value < firstBox.Items.Count ? value : -1; }
        }

        /// <summary>
        /// The index of the last cabinet; -1 when none is chosen.
        /// </summary>
        public int LastCabinet
        {
            get { return lastBox.SelectedIndex; }
            set { lastBox.SelectedIndex = value < lastBox.Items.Count ? value : -1; }
        }

        public object ReceiverSites
        {
            get { return sites; }
            set
            {
                sites = value;
                FillReceivers();
            }
        }

        /// <summary>
        /// The ids of the checked receivers.
        /// </summary>
        public IList<ulong> SelectedReceivers
        {
            get { return receiverList.CheckedIndices.Cast<int>().Select(index => receiverIds[index]).ToList(); }
            set
            {
                selectedIds = value;
                FillReceivers();
            }
        }

        public s4fgi.AutoSplayStrategy Strategy
        {
            get { return strategyBox.SelectedItem == null ? s4fgi.AutoSplayStrategy.Standard : (s4fgi.AutoSplayStrategy)strategyBox.SelectedItem; }
            set { strategyBox.SelectedItem = value; }
        }

        public bool eghc { get; set; }

        public bool StrategySectionExpanded
        {
            get { return strategySection.Checked; }
            set { strategySection.Checked = value; strategyBox.Visible = tiltBox.Visible = value; }
        }

        public bool TargetAreasSectionExpanded
        {
            get { return targetSection.Checked; }
            set { targetSection.Checked = value; receiverList.Visible = value; }
        }

        public bool KeepTilt
        {
            get { return !tiltBox.Checked; }
            set { tiltBox.Checked = !value; }
        }

        public bool TiltEditable
        {
            get { return tiltBox.Enabled; }
            set { tiltBox.Enabled = value; }
        }

        /// <summary>
        /// Lists every receiver of every site as "site: receiver", checked when its id is among the chosen ones.
        /// </summary>
        private void FillReceivers()
        {
            receiverList.Items.Clear();
            receiverIds = new List<ulong>();
            if (!(sites is IEnumerable<Licensing.IReceiverSite> list)) return;
            foreach (Licensing.IReceiverSite site in list)
            {
                foreach (Licensing.IReceiverEntry receiver in site.Receivers)
                {
                    receiverIds.Add(receiver.Id);
                    receiverList.Items.Add(site.Name + ": " + receiver.Label, selectedIds != null && selectedIds.Contains(receiver.Id));
                }
            }
        }
    }
}
