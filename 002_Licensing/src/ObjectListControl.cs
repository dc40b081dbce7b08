/*
 * Shows the document's audience zones, sound sources, section planes and receivers in four list
 * boxes and keeps their highlighted entries in step with the document's selected object.
 * RefreshLists rebuilds all four lists whenever one of several document or manager events fires,
 * and also each time the control becomes visible. Picking an entry hands it to the document
 * through SetSelected and then re-selects the matching entry in the other lists. The updating flag
 * stops those programmatic selection changes from re-entering the handler. Double-clicking a
 * chosen entry or pressing the select button raises this control's own SelectionChanged event.
 */
namespace Licensing
{
    /// <summary>
    /// List with different object types 
    /// </summary>
    internal class ObjectListControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The accessors swap the delegate list in with a compare-exchange loop, so subscriptions
        /// made from several threads at once are not lost.
        /// </summary>
        public event System.EventHandler SelectionChanged
        {
            add
            {
                System.EventHandler combined, previous, current = selectionChanged;
                do
                {
                    previous = current;
                    combined = (System.EventHandler)System.Delegate.Combine(previous, value);
                    // If another thread replaced the field after it was read, CompareExchange
                    // returns that newer value, which differs from previous, so the loop rebuilds
                    // the combination from it.
                    current = System.Threading.Interlocked.CompareExchange(ref selectionChanged, combined, previous);
                } while (current != previous);
            }
            remove
            {
                System.EventHandler reduced, previous, current = selectionChanged;
                do
                {
                    previous = current;
                    reduced = (System.EventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref selectionChanged, reduced, previous);
                } while (current != previous);
            }
        }

        private readonly IDocumentState project;

        /// <summary>
        /// True while the lists are being filled or re-synchronised, so OnListSelectedIndexChanged
        /// ignores the SelectedIndexChanged events those changes raise.
        /// </summary>
        private bool updating;

        private System.EventHandler selectionChanged;

        private System.ComponentModel.IContainer components;
        
        private System.Windows.Forms.ListBox listBoxAudienceZones;
        private System.Windows.Forms.ListBox listBoxSoundSources;
        private System.Windows.Forms.Button buttonSelect;
        private System.Windows.Forms.Label labelAudienceZones;
        private System.Windows.Forms.Label labelSoundSources;
        private System.Windows.Forms.Label labelSectionPlanes;
        private System.Windows.Forms.ListBox listBoxSectionPlanes;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ListBox listBoxReceivers;
        private System.Windows.Forms.Label labelReceivers;

        /// <summary>
        /// Every handler attached here is detached in Dispose. Keep both sets matching, or the
        /// document keeps calling RefreshLists on a disposed control.
        /// </summary>
        public ObjectListControl(IDocumentState project)
        {
            if (project == null)
                throw new System.ArgumentNullException("project");

            this.project = project;

            SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);

            InitializeComponent();

            project.OwnerChanged += OnOwnerChanged;
            project.AudienceZoneManager.MembershipChanged += OnContentChanged;
            project.SelectionChanged += OnContentChanged;
            project.SectionPlaneManager.ListChanged += OnContentChanged;
            project.ZoneChanged += OnContentChanged;
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            if (Visible)
            {
                // refresh before showing
                RefreshLists();
            }
            base.OnVisibleChanged(e);
        }

        private void OnSelectClicked(object sender, System.EventArgs e)
        {
            // Nothing is raised without a selected object or without subscribers.
            if (project.Selected == null || this.selectionChanged == null)
                return;

            // A button click always passes. A double-click on a list passes only while that list
            // has an entry selected. Subscribers always receive buttonSelect as sender.
            if (buttonSelect.Equals(sender) || sender is System.Windows.Forms.ListBox && ((System.Windows.Forms.ListBox)sender).SelectedIndex != -1)
                selectionChanged(buttonSelect, e);
        }

        private void OnListSelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (updating)
                return;

            var lbox = sender as System.Windows.Forms.ListBox;
            if (lbox == null)
                return;

            // Setting the flag before changing the other lists' SelectedItem makes their
            // SelectedIndexChanged handlers return at once instead of calling SetSelected again.
            updating = true;

            // notify UI objects that something different is selected
            project.SetSelected(this, lbox.SelectedItem as ShapeBase);

            // synchronize other controls
            listBoxAudienceZones.SelectedItem = project.Selected as AudienceZone;
            // Each as-cast yields null for lists of another type. For example, picking a receiver
            // makes the other three SelectedItem values null, which clears their selection.
            listBoxSectionPlanes.SelectedItem = project.Selected as LineElement;
            listBoxSoundSources.SelectedItem = project.Selected as ISoundSourceItem;
            listBoxReceivers.SelectedItem = project.Selected as NumberedPoint;

            UpdateButtonState();

            updating = false;
        }

        /// <summary>
        /// Empties and refills all four lists from the document, restores the selection and resizes
        /// each list to its item count. It runs with updating set, so restoring the selection does
        /// not call SetSelected.
        /// </summary>
        private void RefreshLists()
        {
            updating = true;
            // to speed, stop painting for a while
            panel1.SuspendLayout();
            // to speed, stop updating repainting while adding a lot of items
            listBoxAudienceZones.BeginUpdate();
            listBoxSectionPlanes.BeginUpdate();
            listBoxSoundSources.BeginUpdate();
            listBoxReceivers.BeginUpdate();


            listBoxAudienceZones.Items.Clear();

            // clear may take much longer then setting to empty 
            for (int i = 0; i < listBoxSoundSources.Items.Count; i++)
                listBoxSoundSources.Items[i] = "";
            listBoxSoundSources.Items.Clear();

            listBoxSectionPlanes.Items.Clear();

            listBoxReceivers.Items.Clear();

            if (project != null)
            {
                // Each manager is sorted before its collection is enumerated.
                project.AudienceZoneManager.SortZones();
                // add zones of all observers
                foreach (AudienceZone zone in project.AudienceZones)
                    listBoxAudienceZones.Items.Add(zone);

                project.SoundSourcesManager.Clear();
                // add all sound sources
                foreach (ISoundSourceItem soundSource in project.SoundSourceItems)
                    listBoxSoundSources.Items.Add(soundSource);

                project.SectionPlaneManager.Sort();

                foreach (LineElement sectionPlane in project.SectionPlanes)
                    listBoxSectionPlanes.Items.Add(sectionPlane);

                project.ReceiverManager.Sort();

                foreach (NumberedPoint receiver in project.Receivers)
                    listBoxReceivers.Items.Add(receiver);

                // The lists were just refilled without a selection, so the list that holds the
                // selected object highlights it.
                listBoxSectionPlanes.SelectedItem = project.Selected;
                listBoxSoundSources.SelectedItem = project.Selected;
                listBoxAudienceZones.SelectedItem = project.Selected;
                listBoxReceivers.SelectedItem = project.Selected;

                // to resize list boxes dynamically, but avoid flickering
                listBoxAudienceZones.Height = listBoxAudienceZones.ItemHeight * System.Math.Max(5, project.AudienceZones.Count + 2);
                listBoxSoundSources.Height = listBoxSoundSources.ItemHeight * System.Math.Max(5, project.SoundSourceItems.Count + 2);
                listBoxSectionPlanes.Height = listBoxSectionPlanes.ItemHeight * System.Math.Max(5, project.SectionPlanes.Count + 2);
                listBoxReceivers.Height = listBoxReceivers.ItemHeight * System.Math.Max(5, project.Receivers.Count + 2);
            }

            // These calls pair with the BeginUpdate and SuspendLayout calls above. Painting and
            // layout stay suspended until they run.
            listBoxSectionPlanes.EndUpdate();
            listBoxSoundSources.EndUpdate();
            listBoxAudienceZones.EndUpdate();
            listBoxReceivers.EndUpdate();
            panel1.ResumeLayout();

            UpdateButtonState();
            updating = false;

            return;
        }

        private void UpdateButtonState()
        {
            // The same condition OnSelectClicked checks, so the button is enabled only when
            // pressing it can raise the event.
            buttonSelect.Enabled = project != null && project.Selected != null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Detaches the same five handlers the constructor attached.
            if (disposing)
            {
                project.OwnerChanged -= OnOwnerChanged;
                project.AudienceZoneManager.MembershipChanged -= OnContentChanged;
                project.SelectionChanged -= OnContentChanged;
                project.SectionPlaneManager.ListChanged -= OnContentChanged;
                project.ZoneChanged -= OnContentChanged;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Licensing.ObjectListControl));
            listBoxAudienceZones = new System.Windows.Forms.ListBox();
            listBoxSoundSources = new System.Windows.Forms.ListBox();
            buttonSelect = new System.Windows.Forms.Button();
            labelAudienceZones = new System.Windows.Forms.Label();
            labelSoundSources = new System.Windows.Forms.Label();
            labelSectionPlanes = new System.Windows.Forms.Label();
            listBoxSectionPlanes = new System.Windows.Forms.ListBox();
            panel1 = new System.Windows.Forms.Panel();
            listBoxReceivers = new System.Windows.Forms.ListBox();
            labelReceivers = new System.Windows.Forms.Label();
            panel2 = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // listBoxAudienceZones
            // 
            resources.ApplyResources(listBoxAudienceZones, "listBoxAudienceZones");
            listBoxAudienceZones.FormattingEnabled = true;
            listBoxAudienceZones.Name = "listBoxAudienceZones";
            listBoxAudienceZones.SelectedIndexChanged += OnListSelectedIndexChanged;
            listBoxAudienceZones.DoubleClick += OnSelectClicked;
            // 
            // listBoxSoundSources
            // 
            resources.ApplyResources(listBoxSoundSources, "listBoxSoundSources");
            listBoxSoundSources.FormattingEnabled = true;
            listBoxSoundSources.Name = "listBoxSoundSources";
            listBoxSoundSources.SelectedIndexChanged += OnListSelectedIndexChanged;
            listBoxSoundSources.DoubleClick += OnSelectClicked;
            // 
            // buttonSelect
            // 
            resources.ApplyResources(buttonSelect, "buttonSelect");
            buttonSelect.Name = "buttonSelect";
            buttonSelect.UseVisualStyleBackColor = true;
            buttonSelect.Click += OnSelectClicked;
            // 
            // labelAudienceZones
            // 
            resources.ApplyResources(labelAudienceZones, "labelAudienceZones");
            labelAudienceZones.Name = "labelAudienceZones";
            // 
            // labelSoundSources
            // 
            resources.ApplyResources(labelSoundSources, "labelSoundSources");
            labelSoundSources.Name = "labelSoundSources";
            // 
            // labelSectionPlanes
            // 
            resources.ApplyResources(labelSectionPlanes, "labelSectionPlanes");
            labelSectionPlanes.Name = "labelSectionPlanes";
            // 
            // listBoxSectionPlanes
            // 
            resources.ApplyResources(listBoxSectionPlanes, "listBoxSectionPlanes");
            listBoxSectionPlanes.FormattingEnabled = true;
            listBoxSectionPlanes.Name = "listBoxSectionPlanes";
            listBoxSectionPlanes.SelectedIndexChanged += OnListSelectedIndexChanged;
            listBoxSectionPlanes.DoubleClick += OnSelectClicked;
            // 
            // panel1
            // 
            resources.ApplyResources(panel1, "panel1");
            panel1.Controls.Add(listBoxReceivers);
            panel1.Controls.Add(labelReceivers);
            panel1.Controls.Add(listBoxSectionPlanes);
            panel1.Controls.Add(labelSectionPlanes);
            panel1.Controls.Add(listBoxSoundSources);
            panel1.Controls.Add(labelSoundSources);
            panel1.Controls.Add(listBoxAudienceZones);
            panel1.Controls.Add(labelAudienceZones);
            panel1.Name = "panel1";
            // 
            // listBoxReceivers
            // 
            resources.ApplyResources(listBoxReceivers, "listBoxReceivers");
            listBoxReceivers.FormattingEnabled = true;
            listBoxReceivers.Name = "listBoxReceivers";
            listBoxReceivers.SelectedIndexChanged += OnListSelectedIndexChanged;
            listBoxReceivers.DoubleClick += OnSelectClicked;
            // 
            // labelReceivers
            // 
            resources.ApplyResources(labelReceivers, "labelReceivers");
            labelReceivers.Name = "labelReceivers";
            // 
            // panel2
            // 
            panel2.Controls.Add(buttonSelect);
            resources.ApplyResources(panel2, "panel2");
            panel2.Name = "panel2";
            // 
            // ControlObjectList
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Controls.Add(panel1);
            Controls.Add(panel2);
            Name = "ControlObjectList";
            resources.ApplyResources(this, "$this");
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void OnOwnerChanged(object sender, System.EventArgs e)
        {
            RefreshLists();
        }

        /// <summary>
        /// The events deliver different argument types, so each one needs its own overload. All of
        /// them simply rebuild the lists.
        /// </summary>
        private void OnContentChanged(object sender, FlagAndTarget e)
        {
            RefreshLists();
        }

        private void OnContentChanged(object sender, TargetState e)
        {
            RefreshLists();
        }

        private void OnContentChanged(object sender, ChangeState e)
        {
            RefreshLists();
        }

        private void OnContentChanged(object sender, ChangeStatus e)
        {
            RefreshLists();
        }
    }
}
