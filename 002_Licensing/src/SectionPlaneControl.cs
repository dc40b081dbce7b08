/*
 * Edits the label, end points, length and direction of the document's selected section plane
 * through text boxes. RefreshValues reads the plane, subtracts the display offset from positions,
 * converts lengths with Units.ToImperialLength and writes two-decimal text. OnTextBoxLeave
 * reverses that path: it parses, applies ToMetricLength, adds the offset back, then calls the
 * plane's OnChanged. A text box's Tag marks it as edited by a key, and only marked boxes are
 * written back, when focus leaves or Enter is pressed. On an owner change the control moves its
 * Changed subscription to the newly selected plane, commits the pending edit to the old one, then
 * redisplays.
 */
namespace Licensing
{
    /// <summary>
    /// User control to edit properties of section planes
    /// </summary>
    internal class SectionPlaneControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The plane being shown and edited, taken from project.SelectedSectionPlane by
        /// RefreshValues. OnOwnerChanged relies on it still holding the previous plane until
        /// RefreshValues runs.
        /// </summary>
        private LineElement sectionPlane;

        private IDocumentState project;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxBasicProperties;
        private System.Windows.Forms.Label labelLeftY;
        private System.Windows.Forms.TextBox textBoxLeftX;
        private System.Windows.Forms.Label labelLeftX;
        private System.Windows.Forms.Label labelLeft;
        private System.Windows.Forms.TextBox textBoxLabel;
        private System.Windows.Forms.TextBox textBoxAngle;
        private System.Windows.Forms.Label labelAngle;
        private System.Windows.Forms.TextBox textBoxLength;
        private System.Windows.Forms.Label labelLength;
        private System.Windows.Forms.TextBox textBoxLeftY;
        private System.Windows.Forms.TextBox textBoxRightY;
        private System.Windows.Forms.TextBox textBoxRightX;
        private System.Windows.Forms.Label labelRight;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Handlers on the static Units and OffsetTracker events are removed in Dispose.
        /// </summary>
        public SectionPlaneControl(IDocumentState project)
        {
            this.project = project;

            InitializeComponent();

            RefreshValues();

            Persistence2.Units.UnitSystemChanged += OnUnitsChanged;
            Persistence2.OffsetTracker.OffsetChanged += OnFormatChanged;
            this.project.OwnerChanged += OnOwnerChanged;
        }

        public void RefreshValues()
        {
            sectionPlane = project.SelectedSectionPlane;

            // With no plane selected, the text boxes keep whatever they last showed.
            if (sectionPlane == null)
                return;

            textBoxLabel.Text = sectionPlane.Label;

            // For example, a StartX of 12.5 with an X offset of 10 gives 2.5. If the unit
            // conversion leaves it unchanged, the text reads "2.50".
            textBoxLeftX.Text = string.Format("{0:F2}", Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetX(sectionPlane.StartX)));
            labelLeftX.Text = string.Format(BRASATRA.Focus.Strings.LabelX, Persistence2.Units.LengthSuffix);
            
            textBoxLeftY.Text = string.Format("{0:F2}", Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetY(sectionPlane.StartY)));
            labelLeftY.Text = string.Format(BRASATRA.Focus.Strings.LabelY, Persistence2.Units.LengthSuffix);
            
            textBoxRightX.Text = string.Format("{0:F2}", Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetX(sectionPlane.EndX)));
            textBoxRightY.Text = string.Format("{0:F2}", Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetY(sectionPlane.EndY)));
            
            // Length and angle are not positions, so no offset is applied to them. The angle is
            // shown in degrees without unit conversion.
            textBoxLength.Text = string.Format("{0:F2}", Persistence2.Units.ToImperialLength(sectionPlane.Length));
            labelLength.Text = string.Format(BRASATRA.Focus.Strings.LabelLength, Persistence2.Units.LengthSuffix);
            
            textBoxAngle.Text = string.Format("{0:F2}", sectionPlane.Direction.Degrees);
        }

        private void OnOwnerChanged(object sender, System.EventArgs e)
        {
            // selected object changed 
            if (sectionPlane != null)
                sectionPlane.Changed -= OnSectionPlaneChanged;

            // The old plane is detached and the new one attached before RefreshValues replaces the
            // field.
            if (project.SelectedSectionPlane != null)
                project.SelectedSectionPlane.Changed += OnSectionPlaneChanged;

            // Committing first writes the focused box's edit to the plane it was typed for, rather
            // than losing it when RefreshValues overwrites the text.
            CommitActiveTextBox();

            RefreshValues();
        }

        private void OnFormatChanged()
        {
            this.RefreshValues();
        }

        private void OnSectionPlaneChanged(object sender, ProjectChangedEventArgs e)
        {
            // section plane changed, refresh display
            this.RefreshValues();
        }

        private void CommitActiveTextBox()
        {
            // Commits only when a text box has focus. OnTextBoxLeave still checks the Tag.
            if (sectionPlane != null && this.ActiveControl is System.Windows.Forms.TextBox)
                OnTextBoxLeave(this.ActiveControl, new System.EventArgs());
        }

        private void OnTextBoxLeave(object sender, System.EventArgs e)
        {
            if (sectionPlane == null)
                return;

            var txt = sender as System.Windows.Forms.TextBox;

            // A null Tag means no key was pressed since the last commit, so an untouched box never
            // writes its two-decimal text back over the stored value.
            if (txt == null || txt.Tag == null)
                return;

            // Clearing the Tag first stops a later Leave after Enter from committing the same text
            // twice.
            txt.Tag = null;

            if (txt.Equals(textBoxLabel))
            {
                sectionPlane.Label = textBoxLabel.Text;
            }
            else if (txt.Equals(textBoxLeftX))
            {
                // Reverses RefreshValues: parse, then ToMetricLength, then add the X offset.
                // Typing 2.5 with an X offset of 10 stores 12.5 when the conversion leaves the
                // value unchanged.
                sectionPlane.StartX = Persistence2.OffsetTracker.AddOffsetX(Persistence2.Units.ToMetricLength(Persistence2.Helpers.ParseDoubleOr(txt.Text, sectionPlane.StartX)));
            }
            else if (txt.Equals(textBoxLeftY))
            {
                sectionPlane.StartY = Persistence2.OffsetTracker.AddOffsetY(Persistence2.Units.ToMetricLength(Persistence2.Helpers.ParseDoubleOr(txt.Text, sectionPlane.StartY)));
            }
            else if (txt.Equals(textBoxRightX))
            {
                sectionPlane.EndX = Persistence2.OffsetTracker.AddOffsetX(Persistence2.Units.ToMetricLength(Persistence2.Helpers.ParseDoubleOr(txt.Text, sectionPlane.EndX)));
            }
            else if (txt.Equals(textBoxRightY))
            {
                sectionPlane.EndY = Persistence2.OffsetTracker.AddOffsetY(Persistence2.Units.ToMetricLength(Persistence2.Helpers.ParseDoubleOr(txt.Text, sectionPlane.EndY)));
            }
            else if (txt.Equals(textBoxLength))
            {
                sectionPlane.Length = Persistence2.Units.ToMetricLength(Persistence2.Helpers.ParseDoubleOr(txt.Text, sectionPlane.Length));
            }
            else if (txt.Equals(textBoxAngle))
            {
                // The midpoint is saved before the direction changes and restored afterwards, so
                // the plane keeps its centre in place when rotated.
                double midX = sectionPlane.MidX;
                double midY = sectionPlane.MidY;

                sectionPlane.Direction = new global::Geometry.Angle2(Persistence2.Helpers.ParseDoubleOr(txt.Text, sectionPlane.Direction.Degrees));

                sectionPlane.MidX = midX;
                sectionPlane.MidY = midY;
            }

            // One notification is raised after whichever field was written, tagged as coming from
            // the GUI.
            sectionPlane.OnChanged(this, DisplayMode.All, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Any character key marks the box as edited. Enter commits at once and is marked handled,
        /// so the text box does not process it further.
        /// </summary>
        private void OnTextBoxKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            var textBox = sender as System.Windows.Forms.TextBox;

            if (textBox != null)
                textBox.Tag = true;

            if (e.KeyChar != '\r')
                return;

            this.OnTextBoxLeave(sender, e);
            e.Handled = true;
        }

        private void OnProjectChanged(object sender, ProjectChangedEventArgs e)
        {
            RefreshValues();
        }

        private void OnUnitsChanged(bool value)
        {
            RefreshValues();
        }

        /// <summary>
        /// Delete raises no KeyPress, so KeyDown marks the box as edited for it.
        /// </summary>
        private void OnTextBoxKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Delete)
                ((System.Windows.Forms.TextBox)sender).Tag = true;
        }

        /// <summary>
        /// The Text accessors return each box's raw text as displayed, in display units and offset.
        /// </summary>
        internal string LabelText
        {
            get
            {
                return textBoxLabel.Text;
            }
        }

        internal string LeftXText
        {
            get
            {
                return textBoxLeftX.Text;
            }
        }

        internal string LeftYText
        {
            get
            {
                return textBoxLeftY.Text;
            }
        }

        internal string RightXText
        {
            get
            {
                return textBoxRightX.Text;
            }
        }

        internal string RightYText
        {
            get
            {
                return textBoxRightY.Text;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // These handlers are detached whatever the value of disposing.
            Persistence2.Units.UnitSystemChanged -= OnUnitsChanged;
            Persistence2.OffsetTracker.OffsetChanged -= OnFormatChanged;
            project.OwnerChanged -= OnOwnerChanged;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Licensing.SectionPlaneControl));
            groupBoxBasicProperties = new System.Windows.Forms.GroupBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            textBoxLabel = new System.Windows.Forms.TextBox();
            textBoxRightY = new System.Windows.Forms.TextBox();
            labelLeftX = new System.Windows.Forms.Label();
            textBoxAngle = new System.Windows.Forms.TextBox();
            textBoxRightX = new System.Windows.Forms.TextBox();
            labelAngle = new System.Windows.Forms.Label();
            textBoxLength = new System.Windows.Forms.TextBox();
            labelRight = new System.Windows.Forms.Label();
            labelLength = new System.Windows.Forms.Label();
            labelLeft = new System.Windows.Forms.Label();
            textBoxLeftX = new System.Windows.Forms.TextBox();
            labelLeftY = new System.Windows.Forms.Label();
            textBoxLeftY = new System.Windows.Forms.TextBox();
            groupBoxBasicProperties.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBoxBasicProperties
            // 
            groupBoxBasicProperties.Controls.Add(tableLayoutPanel1);
            resources.ApplyResources(groupBoxBasicProperties, "groupBoxBasicProperties");
            groupBoxBasicProperties.Name = "groupBoxBasicProperties";
            groupBoxBasicProperties.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(textBoxLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(textBoxRightY, 3, 3);
            tableLayoutPanel1.Controls.Add(labelLeftX, 1, 1);
            tableLayoutPanel1.Controls.Add(textBoxAngle, 1, 5);
            tableLayoutPanel1.Controls.Add(textBoxRightX, 1, 3);
            tableLayoutPanel1.Controls.Add(labelAngle, 0, 5);
            tableLayoutPanel1.Controls.Add(textBoxLength, 1, 4);
            tableLayoutPanel1.Controls.Add(labelRight, 0, 3);
            tableLayoutPanel1.Controls.Add(labelLength, 0, 4);
            tableLayoutPanel1.Controls.Add(labelLeft, 0, 2);
            tableLayoutPanel1.Controls.Add(textBoxLeftX, 1, 2);
            tableLayoutPanel1.Controls.Add(labelLeftY, 3, 1);
            tableLayoutPanel1.Controls.Add(textBoxLeftY, 3, 2);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // textBoxLabel
            // 
            resources.ApplyResources(textBoxLabel, "textBoxLabel");
            tableLayoutPanel1.SetColumnSpan(textBoxLabel, 4);
            textBoxLabel.Name = "textBoxLabel";
            textBoxLabel.KeyDown += OnTextBoxKeyDown;
            textBoxLabel.Leave += OnTextBoxLeave;
            textBoxLabel.KeyPress += OnTextBoxKeyPress;
            // 
            // textBoxRightY
            // 
            resources.ApplyResources(textBoxRightY, "textBoxRightY");
            textBoxRightY.Name = "textBoxRightY";
            textBoxRightY.KeyDown += OnTextBoxKeyDown;
            textBoxRightY.Leave += OnTextBoxLeave;
            textBoxRightY.KeyPress += OnTextBoxKeyPress;
            // 
            // labelLeftX
            // 
            resources.ApplyResources(labelLeftX, "labelLeftX");
            labelLeftX.Name = "labelLeftX";
            // 
            // textBoxAngle
            // 
            resources.ApplyResources(textBoxAngle, "textBoxAngle");
            textBoxAngle.Name = "textBoxAngle";
            textBoxAngle.KeyDown += OnTextBoxKeyDown;
            textBoxAngle.Leave += OnTextBoxLeave;
            textBoxAngle.KeyPress += OnTextBoxKeyPress;
            // 
            // textBoxRightX
            // 
            resources.ApplyResources(textBoxRightX, "textBoxRightX");
            textBoxRightX.Name = "textBoxRightX";
            textBoxRightX.KeyDown += OnTextBoxKeyDown;
            textBoxRightX.Leave += OnTextBoxLeave;
            textBoxRightX.KeyPress += OnTextBoxKeyPress;
            // 
            // labelAngle
            // 
            resources.ApplyResources(labelAngle, "labelAngle");
            labelAngle.Name = "labelAngle";
            // 
            // textBoxLength
            // 
            resources.ApplyResources(textBoxLength, "textBoxLength");
            textBoxLength.Name = "textBoxLength";
            textBoxLength.KeyDown += OnTextBoxKeyDown;
            textBoxLength.Leave += OnTextBoxLeave;
            textBoxLength.KeyPress += OnTextBoxKeyPress;
            // 
            // labelRight
            // 
            resources.ApplyResources(labelRight, "labelRight");
            labelRight.Name = "labelRight";
            // 
            // labelLength
            // 
            resources.ApplyResources(labelLength, "labelLength");
            labelLength.Name = "labelLength";
            // 
            // labelLeft
            // 
            resources.ApplyResources(labelLeft, "labelLeft");
            labelLeft.Name = "labelLeft";
            // 
            // textBoxLeftX
            // 
            resources.ApplyResources(textBoxLeftX, "textBoxLeftX");
            textBoxLeftX.Name = "textBoxLeftX";
            textBoxLeftX.KeyDown += OnTextBoxKeyDown;
            textBoxLeftX.Leave += OnTextBoxLeave;
            textBoxLeftX.KeyPress += OnTextBoxKeyPress;
            // 
            // labelLeftY
            // 
            resources.ApplyResources(labelLeftY, "labelLeftY");
            labelLeftY.Name = "labelLeftY";
            // 
            // textBoxLeftY
            // 
            resources.ApplyResources(textBoxLeftY, "textBoxLeftY");
            textBoxLeftY.Name = "textBoxLeftY";
            textBoxLeftY.KeyDown += OnTextBoxKeyDown;
            textBoxLeftY.Leave += OnTextBoxLeave;
            textBoxLeftY.KeyPress += OnTextBoxKeyPress;
            // 
            // ControlSectionPlane
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Controls.Add(groupBoxBasicProperties);
            Name = "ControlSectionPlane";
            resources.ApplyResources(this, "$this");
            groupBoxBasicProperties.ResumeLayout(false);
            groupBoxBasicProperties.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
