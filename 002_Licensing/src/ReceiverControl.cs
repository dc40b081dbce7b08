/*
 * A WinForms control that edits the selected receiver's X, Y, height and angle, and whether the
 * receiver is anchored to an audience zone. It follows the document's OwnerChanged event to rebind
 * to the current receiver. It refreshes its fields whenever that receiver, the unit system or the
 * offset changes. Leaving a text box or pressing Enter runs the matching Apply method. That method
 * converts the text back, writes only when the value moves by more than 0.01, and raises Changed
 * with a scope.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.Model;

namespace Licensing
{
    /// <summary>
    /// Control to configure selected receiver.
    /// </summary>
    internal class ReceiverControl : UserControl
    {
        private readonly IDocumentState document;
        /// <summary>
        /// Stays null until OwnerChanged delivers a selection. Until then UpdateControls returns
        /// early and the text-box handlers ignore input.
        /// </summary>
        private NumberedPoint receiver;
        private IContainer components;

        /// <summary>
        /// Control to configure the receivers' position and orientation.
        /// </summary>
        /// <param name="project">Target project.</param>
        /// <exception cref="ArgumentNullException"><paramref name="project"/> is <see langword="null"/>.</exception>
        public ReceiverControl(IDocumentState project)
        {
            if (project == null) 
                throw new ArgumentNullException("project");

            document = project;
            InitializeComponent();

            // The unit and offset handlers are removed again in Dispose.
            Persistence2.Units.UnitSystemChanged += OnUnitChanged;
            Persistence2.OffsetTracker.OffsetChanged += OnConversionChanged;
            document.OwnerChanged += OnOwnerChanged;
        }

        /// <summary>
        /// The getter parses the raw text with double.Parse and throws on text it cannot read. The
        /// setter writes the text and applies it, so the value goes through the same unit and
        /// offset conversion as typed input.
        /// </summary>
        [Obsolete("Fitnesse Access")]
        public double PositionX 
        { 
            get
            { 
                return double.Parse(textBoxX.Text);
            }
            set
            { 
                textBoxX.Text = value.ToString(); 
                ApplyX();
            } 
        }

        [Obsolete("Fitnesse Access")]
        public double PositionY 
        { 
            get
            { 
                return double.Parse(textBoxY.Text);
            }
            set
            { 
                textBoxY.Text = value.ToString();
                ApplyY();
            } 
        }

        [Obsolete("Fitnesse Access")]
        public double PositionZ 
        { 
            get
            { 
                return double.Parse(textBoxZ.Text);
            }
            set
            { 
                textBoxZ.Text = value.ToString();
                ApplyZ();
            } 
        }

        [Obsolete("Fitnesse Access")]
        public double Angle 
        { 
            get
            { 
                return double.Parse(textBoxAngle.Text);
            }
            set
            { 
                textBoxAngle.Text = value.ToString();
                ApplyAngle();
            } 
        }

        private void OnConversionChanged()
        {
            UpdateControls();
        }

        private void OnUnitChanged(bool changed)
        {
            UpdateControls();
        }

        /// <summary>
        /// If the user changes the selected receiver, we have to rebind our binding as well.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOwnerChanged(object sender, EventArgs e)
        {
            // If the selection indeed changed
            if (document.SelectedReceiver == receiver)
                return;

            // Cleanup old binding
            if (receiver != null)
                receiver.Changed -= this.OnReceiverChanged;

            // Update binding
            receiver = document.SelectedReceiver;
            // Only the new selection is subscribed, so changes to earlier receivers no longer
            // refresh this control.
            if (receiver != null)
                receiver.Changed += this.OnReceiverChanged;

            // Refresh data
            UpdateControls();
        }

        private void OnReceiverChanged(object sender, ProjectChangeRecord change)
        {
            UpdateControls();
        }

        private void UpdateControls()
        {
            if (receiver == null)
                return;

            string title = string.Format(BRASATRA.Focus.Strings.DefaultNameReceiverX, receiver.Number);
            if (groupBoxReceiver.Text != title)
                groupBoxReceiver.Text = title;
            
            // The offset is subtracted before the unit conversion. ApplyX and ApplyY reverse this
            // order: they convert to metric first and then add the offset.
            textBoxX.Text = Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetX(receiver.OriginX)).ToString("0.00");
            textBoxY.Text = Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetY(receiver.OriginY)).ToString("0.00");
            textBoxZ.Text = Persistence2.Units.ToImperialLength(receiver.Height).ToString("0.00");

            // The angle is displayed as the stored angle plus 180, wrapped to (-180,180]. For
            // example, a stored 90 becomes 270 and is shown as -90, and a stored 0 is shown as
            // 180.
            double angle = receiver.Angle.Degrees + 180;
            if (angle > 180)
                angle -= 360;

            textBoxAngle.Text = angle.ToString("0.00");
            labelX.Text = string.Format("X [{0}]:", Persistence2.Units.LengthSuffix);
            labelY.Text = string.Format("Y [{0}]:", Persistence2.Units.LengthSuffix);
            labelZ.Text = string.Format("Z [{0}]:", Persistence2.Units.LengthSuffix);

            checkBoxAnchored.Checked = receiver.IsAttached;
            // The checkbox is enabled only if at least one audience zone's HitTestRadius finds a
            // shape at the receiver's position and height.
            bool canAnchor = document.AudienceZones.Any(CanAnchorTo);
            checkBoxAnchored.Enabled = canAnchor;
        }

        private void OnTextBoxLeave(object sender, EventArgs e)
        {
            if (receiver == null)
                return;

            // Maps each text box to its Apply method. Events from any other sender are ignored.
            var handlers = new Dictionary<object, Action>
                           {
                               { textBoxX, this.ApplyX },
                               { textBoxY, this.ApplyY },
                               { textBoxZ, this.ApplyZ },
                               { textBoxAngle, this.ApplyAngle },
                           };

            if (!handlers.ContainsKey(sender))
                return;

            handlers[sender]();
        }

        /// <summary>
        /// If the text does not parse, the current OriginX is used in its place. The 0.01 threshold
        /// prevents a write when the rounded "0.00" display text is confirmed unchanged.
        /// </summary>
        private void ApplyX()
        {
            // Check if data changed
            double x = Persistence2.OffsetTracker.AddOffsetX(Persistence2.Units.ToMetricLength(Persistence2.Helpers.ParseDoubleOr(textBoxX.Text, receiver.OriginX)));
            if (!(Math.Abs(x - receiver.OriginX) > 0.01))
                return;

            // Update value
            receiver.OriginX = x;

            // Send project changed
            receiver.RaiseChanged(this, Scope.Primary, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Mirrors ApplyX for the Y coordinate, with the same offset handling and 0.01 threshold.
        /// </summary>
        private void ApplyY()
        {
            // Check if data changed
            double y = Persistence2.OffsetTracker.AddOffsetY(Persistence2.Units.ToMetricLength(Persistence2.Helpers.ParseDoubleOr(textBoxY.Text, receiver.OriginY)));
            if (!(Math.Abs(y - receiver.OriginY) > 0.01))
                return;

            // Update value
            receiver.OriginY = y;

            // Send project changed
            receiver.RaiseChanged(this, Scope.Primary, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Height has no offset, only a unit conversion. A change also clears the anchor and raises
        /// Changed with Scope.Secondary instead of Scope.Primary.
        /// </summary>
        private void ApplyZ()
        {
            // Check if data changed
            double z = Persistence2.Units.ToMetricLength(Persistence2.Helpers.ParseDoubleOr(textBoxZ.Text, receiver.Height));
            // A typed height detaches the receiver from its area before it is stored, as unticking
            // Anchored does.
            if (!(Math.Abs(receiver.Height - z) > 0.01))
                return;

            // Update value
            receiver.Model = null;
            receiver.KeepFree = true;
            receiver.Height = z;

            // Send project changed
            receiver.RaiseChanged(this, Scope.Secondary, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// The typed value plus 180 gives the stored angle, without wrapping. The method returns
        /// when that result is within 0.01 of the stored angle or of the stored angle ±360. For
        /// example, with a stored 0 (shown as 180), typing 180 gives 360, which matches after
        /// subtracting 360, so nothing is written.
        /// </summary>
        private void ApplyAngle()
        {
            // Check if data changed
            double theta = Persistence2.Helpers.ParseDoubleOr(textBoxAngle.Text, receiver.Angle.Degrees) + 180;
            if (!(Math.Abs(receiver.Angle.Degrees - theta) > 0.01) ||
                !(Math.Abs(receiver.Angle.Degrees - theta - 360) > 0.01) ||
                !(Math.Abs(receiver.Angle.Degrees - theta + 360) > 0.01))
                return;

            // Update value
            receiver.Angle.Degrees = theta;

            // Send project changed
            receiver.RaiseChanged(this, Scope.Tertiary, ProjectChangedStage.FromGUI);
        }

        private void OnAnchoredClick(object sender, EventArgs e)
        {
            if (receiver == null)
                return;

            // If the checkbox is unchecked, always just anchor at current location
            if (!checkBoxAnchored.Checked)
            {
                receiver.Model = null;
                receiver.KeepFree = true;
            }
            else
            {
                // Get the first zone which contains the receiver
                var zone = document.AudienceZones.FirstOrDefault(ContainsReceiver);

                // Update both coordinate and mapping 
                IShapeModel anchor = zone == null ? null : zone.HitTestRadius(receiver.Position, receiver.Height);
                // When checked, the receiver anchors to the first zone that contains its position,
                // at whatever HitTestRadius returns. If no zone contains it, Model becomes null.
                receiver.Model = anchor;
                // KeepFree stays true only if it was already true and no anchor was found.
                receiver.KeepFree = receiver.KeepFree && anchor == null;
            }

            // Send project changed
            receiver.RaiseChanged(this, Scope.Secondary, ProjectChangedStage.FromGUI);
        }

        private void OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Was the enter pressed
            if (e.KeyChar != '\r') 
                return;

            // Raise the event
            OnTextBoxLeave(sender, e);

            // Remove the "ding" when pressing enter.  
            e.Handled = true;
        }

        /// <summary>
        /// Pressing Delete sets the text box's Tag to true.
        /// </summary>
        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                ((TextBox)sender).Tag = true;
        }

        /// <summary>
        /// The handlers are removed from the global Persistence2 events before base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Unregister from unit events
            Persistence2.Units.UnitSystemChanged -= this.OnUnitChanged;
            Persistence2.OffsetTracker.OffsetChanged -= this.OnConversionChanged;

            if (disposing && components != null)
                components.Dispose();
            
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ReceiverControl));
            this.labelX = new System.Windows.Forms.Label();
            this.labelY = new System.Windows.Forms.Label();
            this.labelZ = new System.Windows.Forms.Label();
            this.textBoxX = new System.Windows.Forms.TextBox();
            this.textBoxY = new System.Windows.Forms.TextBox();
            this.textBoxZ = new System.Windows.Forms.TextBox();
            this.checkBoxAnchored = new System.Windows.Forms.CheckBox();
            this.textBoxAngle = new System.Windows.Forms.TextBox();
            this.labelAngle = new System.Windows.Forms.Label();
            this.groupBoxReceiver = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxReceiver.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelX
            // 
            resources.ApplyResources(this.labelX, "labelX");
            this.labelX.Name = "labelX";
            // 
            // labelY
            // 
            resources.ApplyResources(this.labelY, "labelY");
            this.labelY.Name = "labelY";
            // 
            // labelZ
            // 
            resources.ApplyResources(this.labelZ, "labelZ");
            this.labelZ.Name = "labelZ";
            // 
            // textBoxX
            // 
            resources.ApplyResources(this.textBoxX, "textBoxX");
            this.textBoxX.Name = "textBoxX";
            this.textBoxX.KeyDown += this.OnTextBoxKeyDown;
            this.textBoxX.Leave += this.OnTextBoxLeave;
            this.textBoxX.KeyPress += this.OnTextBoxKeyPress;
            // 
            // textBoxY
            // 
            resources.ApplyResources(this.textBoxY, "textBoxY");
            this.textBoxY.Name = "textBoxY";
            this.textBoxY.KeyDown += this.OnTextBoxKeyDown;
            this.textBoxY.Leave += this.OnTextBoxLeave;
            this.textBoxY.KeyPress += this.OnTextBoxKeyPress;
            // 
            // textBoxZ
            // 
            resources.ApplyResources(this.textBoxZ, "textBoxZ");
            this.textBoxZ.Name = "textBoxZ";
            this.textBoxZ.KeyDown += this.OnTextBoxKeyDown;
            this.textBoxZ.Leave += this.OnTextBoxLeave;
            this.textBoxZ.KeyPress += this.OnTextBoxKeyPress;
            // 
            // checkBoxAnchored
            // 
            resources.ApplyResources(this.checkBoxAnchored, "checkBoxAnchored");
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxAnchored, 2);
            this.checkBoxAnchored.Name = "checkBoxAnchored";
            this.checkBoxAnchored.UseVisualStyleBackColor = true;
            this.checkBoxAnchored.Click += this.OnAnchoredClick;
            // 
            // textBoxAngle
            // 
            resources.ApplyResources(this.textBoxAngle, "textBoxAngle");
            this.textBoxAngle.Name = "textBoxAngle";
            this.textBoxAngle.KeyDown += this.OnTextBoxKeyDown;
            this.textBoxAngle.Leave += this.OnTextBoxLeave;
            this.textBoxAngle.KeyPress += this.OnTextBoxKeyPress;
            // 
            // labelAngle
            // 
            resources.ApplyResources(this.labelAngle, "labelAngle");
            this.labelAngle.Name = "labelAngle";
            // 
            // groupBoxReceiver
            // 
            this.groupBoxReceiver.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupBoxReceiver, "groupBoxReceiver");
            this.groupBoxReceiver.Name = "groupBoxReceiver";
            this.groupBoxReceiver.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelX, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxAnchored, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.textBoxX, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBoxZ, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelZ, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.textBoxAngle, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBoxY, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelAngle, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelY, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ControlReceiver
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.groupBoxReceiver);
            this.Name = "ControlReceiver";
            resources.ApplyResources(this, "$this");
            this.groupBoxReceiver.ResumeLayout(false);
            this.groupBoxReceiver.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// These controls are created and laid out by InitializeComponent.
        /// </summary>
        private Label labelX;
        private Label labelY;
        private Label labelZ;
        private TextBox textBoxX;
        private TextBox textBoxY;
        private TextBox textBoxZ;
        private TextBox textBoxAngle;
        private Label labelAngle;
        private CheckBox checkBoxAnchored;
        private GroupBox groupBoxReceiver;
        private TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// This predicate and ContainsReceiver read the current receiver, so they are used only
        /// after the null checks in their callers.
        /// </summary>
        private bool CanAnchorTo(AudienceZone zone)
        {
            return zone.HitTestRadius(receiver.Position, receiver.Height) != null;
        }

        private bool ContainsReceiver(AudienceZone zone)
        {
            return zone.ContainsPoint(receiver.Position);
        }
    }
}
