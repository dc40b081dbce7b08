/*
 * Shows, inside a dockable panel, the property editor for whichever project object is currently
 * selected. Every fixed editor is built once in the constructor and stacked in
 * panelIndividualControls, and ShowControlType switches between them by visibility, so only the
 * requested one stays visible; a bar with the object-list button shows whenever the list itself is
 * not. HandleProjectChanged runs on project owner changes and picks the editor from the selection:
 * sound sources by their runtime type first, then zones, section planes and receivers. External
 * sources appear either as a hosted native window or as an embedded user control, and box arrays
 * supply their own view. Height-limit requests from the editors open a modal dialog whose result
 * is written back to the selected source's layer.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using WindowHosting;
using BRASATRA.Focus.Model;
using Strings = BRASATRA.Focus.Strings;

namespace Licensing
{
    /// <summary>
    /// docking control object properties
    /// </summary>
    internal class ObjectPropertiesDock : DockContent
    {
        #region fields
        private readonly AudienceZoneControl controlAudienceZone;
        private readonly ObjectListControl controlObjectList;
        private readonly ReceiverControl controlReceiver;
        private readonly SectionPlaneControl controlSectionPlane;
        private readonly SoundSourceControl controlSoundSource;
        private readonly SoundSourceLoudspeakerEditor controlSoundSourceLoudspeaker;
        /// <summary>
        /// Container for a native window of an external source, which is hosted by its handle; its
        /// key presses are forwarded back to that source.
        /// </summary>
        private readonly WindowHandleContainer extGUI;
        private readonly IDocumentState project;
        /// <summary>
        /// Searched on each loudspeaker selection for the single entry whose Tag is the selected
        /// source.
        /// </summary>
        private readonly IObservableSeries<IPanelModel> targetLayerList;
        private readonly Panel panelExtGui;
        /// <summary>
        /// Kept so that each new binding built in CreateLineArrayAutoArrangeControl gets the same
        /// factories as the constructor received.
        /// </summary>
        private readonly IPayloadFactory _messagesControllerFactory;
        private readonly IHandleFactoryF _loudspeakerMessagesFactory;
        /// <summary>
        /// Replaced, and the old instance disposed, each time a loudspeaker source is selected.
        /// </summary>
        private ProjectMessagesStatusBinding _lineArrayAutoArrangeController;
        /// <summary>
        /// Backing field of ActiveView, which holds the view last supplied for a box array
        /// selection; it stays in the panel until the next box array replaces it.
        /// </summary>
        private Control extGUIControl = null;

        private System.ComponentModel.IContainer components = null;
        private Panel panelShowObjectList;
        private Button buttonShowObjectList;
        private Panel panelIndividualControls;
        #endregion

        #region constructor, destructor
        /// <summary>
        /// Builds every editor up front and wires the events that later switch between them. The
        /// guards throw before any field is assigned, so a failed construction leaves no partly
        /// wired handlers.
        /// </summary>
        public ObjectPropertiesDock (IDocumentState project, IValueHolder3 highlightedObject,
            IValueHolder3 highlightedCoverageArea, IObservableSeries<IPanelModel> targetLayerList,
            IObservableSeries<IVoiceHandle> voiceHandles, IObservableSeries<IGroupNode2> groupNodes, IToggleSource coverageAreaSettings,
            Action showCopySetupDialog, IRecordOpener missedPlayObjectMessages, ISessionOpener optimizationControllerFactory,
            s4fgi.AutoSplayViewFactory autoSplayViewFactory, s4fgi.GainDelayPolarityEditorViewFactory gainDelayPolarityEditorViewFactory,
            IConfigLoader loudspeakerInputConfigurationsFactory, IHandleFactory inputConfigurationsEditorControllerFactory,
            IPayloadFactory messagesControllerFactory, IHandleFactoryF loudspeakerMessagesFactory,
            IBuilderF lineArrayMessagesFactory, IFlowFactory iirOptimizationPreconditionStateFactory,
            IFinisherFactory iirOptimizationStartupControllerFactory, Units2.IWorker secondaryPropertiesFactory)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(project, "project");
            Validation.ArgumentGuard.ThrowIfNullNamed(highlightedObject, "highlightedObject");
            Validation.ArgumentGuard.ThrowIfNullNamed(highlightedCoverageArea, "highlightedCoverageArea");
            Validation.ArgumentGuard.ThrowIfNullNamed(coverageAreaSettings, "coverageAreaSettings");
            Validation.ArgumentGuard.ThrowIfNullNamed(showCopySetupDialog, "showCopySetupDialog");
            Validation.ArgumentGuard.ThrowIfNullNamed(optimizationControllerFactory, nameof(optimizationControllerFactory));
            Validation.ArgumentGuard.ThrowIfNullNamed(autoSplayViewFactory, nameof(autoSplayViewFactory));
            Validation.ArgumentGuard.ThrowIfNullNamed(gainDelayPolarityEditorViewFactory, nameof(gainDelayPolarityEditorViewFactory));
            Validation.ArgumentGuard.ThrowIfNullNamed(loudspeakerInputConfigurationsFactory, nameof(loudspeakerInputConfigurationsFactory));
            Validation.ArgumentGuard.ThrowIfNullNamed(inputConfigurationsEditorControllerFactory, nameof(inputConfigurationsEditorControllerFactory));
            Validation.ArgumentGuard.ThrowIfNullNamed(messagesControllerFactory, nameof(messagesControllerFactory));
            Validation.ArgumentGuard.ThrowIfNullNamed(loudspeakerMessagesFactory, nameof(loudspeakerMessagesFactory));
            Validation.ArgumentGuard.ThrowIfNullNamed(lineArrayMessagesFactory, nameof(lineArrayMessagesFactory));
            Validation.ArgumentGuard.ThrowIfNullNamed(iirOptimizationPreconditionStateFactory, nameof(iirOptimizationPreconditionStateFactory));
            Validation.ArgumentGuard.ThrowIfNullNamed(iirOptimizationStartupControllerFactory, nameof(iirOptimizationStartupControllerFactory));

            // The two message factories are stored because they are needed again later, when a
            // loudspeaker binding is rebuilt, not only while the editors are being built here.
            this.project = project;
            this.targetLayerList = targetLayerList;
            this._messagesControllerFactory = messagesControllerFactory;
            this._loudspeakerMessagesFactory = loudspeakerMessagesFactory;
            // The child editors must exist before InitializeComponent, which applies resources to
            // them and adds them to panelIndividualControls.
            this.controlSoundSource = new SoundSourceControl(project, highlightedObject, highlightedCoverageArea, targetLayerList, voiceHandles,
                coverageAreaSettings, showCopySetupDialog, optimizationControllerFactory, autoSplayViewFactory, lineArrayMessagesFactory,
                messagesControllerFactory, iirOptimizationPreconditionStateFactory, iirOptimizationStartupControllerFactory, secondaryPropertiesFactory);
            this.extGUI = new WindowHandleContainer();
            this.controlSoundSourceLoudspeaker = new SoundSourceLoudspeakerEditor(project, gainDelayPolarityEditorViewFactory,
                loudspeakerInputConfigurationsFactory, inputConfigurationsEditorControllerFactory);
            this.controlAudienceZone = new AudienceZoneControl(project, groupNodes, highlightedObject, missedPlayObjectMessages);
            this.controlReceiver = new ReceiverControl(project);
            this.controlObjectList = new ObjectListControl(project);
            this.controlSectionPlane = new SectionPlaneControl(project);
            InitializeComponent ();
            // Both the project owner change and the object list's selection change go to the same
            // handler, which ignores the list as sender.
            this.project.OwnerChanged += HandleProjectChanged;
            this.extGUI.KeyPressed += ExtGUI_KeyPressed;
            controlObjectList.SelectionChanged += HandleProjectChanged;
            // Two different editor events, the sound source height-limit request and the
            // loudspeaker editor's Changed, both open the height-limits dialog.
            controlSoundSource.HeightLimitsRequested += HandleExtGuiValueChanged;
            controlSoundSource.UpdatingAndProcessing += ControlIsUpdatingAndProcessed;
            controlSoundSourceLoudspeaker.Changed += HandleExtGuiValueChanged;
            ThemeManager.CurrentTheme.ThemeChanged += ControlExtGui_Changed;
            // Created after InitializeComponent so it can be added to the already built panel; it
            // holds the user control of an external source when one is provided.
            panelExtGui = new Panel();
            panelExtGui.Dock = DockStyle.Fill;
            panelIndividualControls.Controls.Add (panelExtGui);
        }
        #endregion
        #region properties
        internal Control ActiveView
        {
            get { return extGUIControl; }
            private set { extGUIControl = value; }
        }
        internal SectionPlaneControl ControlSectionPlane
        {
            get { return controlSectionPlane; }
        }
        internal SoundSourceControl ControlSoundSource
        {
            get { return controlSoundSource; }
        }
        internal SoundSourceLoudspeakerEditor ControlSoundSourceLoudspeaker
        {
            get { return controlSoundSourceLoudspeaker; }
        }
        internal AudienceZoneControl ControlAudienceZone
        {
            get { return controlAudienceZone; }
        }
        internal ReceiverControl ControlReceiver
        {
            get { return controlReceiver; }
        }

        /// <summary>
        /// Raised whenever the sound source editor reports UpdatingAndProcessing.
        /// </summary>
        public event Action StateChanged;
        #endregion
        #region methods
        /// <summary>
        /// Key under which the docking library saves and restores this content in a layout;
        /// changing it would stop saved layouts from matching this panel.
        /// </summary>
        protected override string GetPersistString ()
        {
            return "ObjectProperties";
        }
        /// <summary>
        /// Chooses the editor for the current selection. A sound source wins over zone, section
        /// plane and receiver, in that order. If something is selected but matches none of these,
        /// the visible editor is left unchanged.
        /// </summary>
        private void HandleProjectChanged (object sender, EventArgs e)
        {
            // Selection changes inside the list are ignored, so the list stays visible while the
            // user is browsing it.
            if (controlObjectList.Equals (sender))
            {
                return;
            }

            // With nothing selected the object list is shown.
            if (project.Selected == null)
            {
                ShowControlType (controlObjectList);
            }
            else
            {

                // Sound source kinds are tested in order, so a type matching several checks is
                // handled by the first, e.g. an editable source is never treated as a loudspeaker.
                if (project.SelectedSoundSource != null)
                {
                    if (project.SelectedSoundSource is IEditableSoundSource)
                    {
                        ShowControlType (controlSoundSource);
                    }
                    else if (project.SelectedSoundSource is LoudspeakerSource)
                    {
                        // Single requires exactly one entry whose Tag is the selected source and
                        // throws InvalidOperationException for zero or several matches.
                        IPanelModel objectCollectionHostCollection = targetLayerList.Items.Single(ObjectCollectionHostIsHighlighted);
                        // The binding is rebuilt before the editor is shown, so the loudspeaker
                        // editor is tied to the newly selected host.
                        CreateLineArrayAutoArrangeControl(objectCollectionHostCollection as IProvider);
                        
                        ShowControlType (controlSoundSourceLoudspeaker);
                    }
                    else if (project.SelectedSoundSource is ExternalSourceAdapter)
                    {

                        ExternalSourceAdapter externalSource = (ExternalSourceAdapter) project.SelectedSoundSource;
                        // With no user control, the external source's native window is reparented
                        // into extGUI by its handle.
                        if (externalSource.UserControl == null)
                        {
                            ShowControlType (extGUI);
                            IntPtr windowHandle = externalSource.WindowHandle;
                            extGUI.SetHostedWindowByHandle (windowHandle, false);
                        }
                        else
                        {
                            UserControl userControl = (UserControl) externalSource.UserControl;
                            userControl.Dock = DockStyle.Fill;

                            // Clearing first keeps only the current external source's control in
                            // the panel when switching between external sources.
                            panelExtGui.Controls.Clear ();
                            panelExtGui.Controls.Add (userControl);
                            ShowControlType (panelExtGui);
                        }
                    }
                    else if (project.SelectedSoundSource is BoxArrayModel)
                    {

                        // The previous box array view is removed before a new one is fetched, so
                        // views never pile up in the panel.
                        if (this.ActiveView != null)
                        {
                            panelIndividualControls.Controls.Remove (this.ActiveView);
                        }

                        // The view comes from the state the sound sources manager keeps for the
                        // selected source's store, not from a control this class builds.
                        ActiveView = project.SoundSourcesManager.GetState (project.SelectedSoundSource.Store).GetView () as Control;
                        ActiveView.Dock = DockStyle.Fill;
                        panelIndividualControls.Controls.Add (ActiveView);
                        ShowControlType (ActiveView);
                    }
                }
                else if (project.SelectedZone != null)
                {
                    ShowControlType (controlAudienceZone);
                }
                else if (project.SelectedSectionPlane != null)
                {
                    ShowControlType (controlSectionPlane);
                }
                else if (project.SelectedReceiver != null)
                {
                    ShowControlType (controlReceiver);
                }
            }
        }
        /// <summary>
        /// Disposes any earlier binding before creating the next, so only one loudspeaker binding
        /// is alive at a time.
        /// </summary>
        void CreateLineArrayAutoArrangeControl(IProvider activeObject)
        {
            if(_lineArrayAutoArrangeController != null)
                _lineArrayAutoArrangeController.Dispose();

            _lineArrayAutoArrangeController = new ProjectMessagesStatusBinding(activeObject, controlSoundSourceLoudspeaker, _messagesControllerFactory,
                _loudspeakerMessagesFactory);
        }
        /// <summary>
        /// Edits the selected source's height limits in a modal dialog. Nothing changes on cancel
        /// or when the values equal the current layer; otherwise the values are copied back,
        /// remembered as defaults, validated and announced as a height-limit change from the GUI.
        /// </summary>
        private void HandleExtGuiValueChanged (object sender, System.EventArgs e)
        {
            if (project.SelectedSoundSource == null)
            {
                return;
            }
            // The title is formatted with the selected source's label.
            HeightLimitsBySourceForm dialog = new HeightLimitsBySourceForm();
            dialog.Text = string.Format(Strings.TitleFormHeightLimitsBySource, project.SelectedSoundSource.Label);

            // The dialog edits a copy, so cancelling leaves the layer untouched.
            var limitData = new ScaleLimits();
            project.SelectedSoundSource.Layer.CopyTo(limitData);
            dialog.HeightLimits = limitData;

            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // Unchanged values return early, so neither the saved defaults nor a change
            // notification are touched.
            if (dialog.HeightLimits.IsEqualTo(project.SelectedSoundSource.Layer))
            {
                return;
            }

            dialog.HeightLimits.CopyTo(project.SelectedSoundSource.Layer);
            
            // store the last values for the editor only if changed by the user explicitly
            MainForm.Settings2.LastUpperHeightLimit = dialog.HeightLimits.UpperLimit;
            MainForm.Settings2.LastLowerHeightLimit = dialog.HeightLimits.LowerLimit;
            
            // Validation runs after the copy and before the change notification, so listeners see
            // the validated values.
            project.SelectedSoundSource.Validate();
            project.SelectedSoundSource.OnProjectChanged (this, Option.HeightLimitChanged, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Relays the sound source editor's activity as this dock's StateChanged event.
        /// </summary>
        private void ControlIsUpdatingAndProcessed ()
        {
            EventRunner.EventRaiser.Raise(StateChanged);
        }

        /// <summary>
        /// Makes only the control equal to controlToShow visible. Layout is suspended so the switch
        /// happens in one pass. Passing a control that is none of these hides every editor.
        /// </summary>
        private void ShowControlType (Control controlToShow)
        {
            SuspendLayout ();
            controlObjectList.Visible = controlObjectList.Equals (controlToShow);
            controlSectionPlane.Visible = controlSectionPlane.Equals (controlToShow);
            controlReceiver.Visible = controlReceiver.Equals (controlToShow);
            controlSoundSourceLoudspeaker.Visible = controlSoundSourceLoudspeaker.Equals (controlToShow);
            controlAudienceZone.Visible = controlAudienceZone.Equals (controlToShow);
            controlSoundSource.Visible = controlSoundSource.Equals (controlToShow);
            panelExtGui.Visible = panelExtGui.Equals (controlToShow);

            // When the hosted native window becomes visible, focus moves to the next control after
            // the object-list button, searching forward through nested controls and wrapping.
            if (extGUI != null)
            {
                extGUI.Visible = extGUI.Equals (controlToShow);
                if (extGUI.Visible)
                {
                    extGUI.FindForm ().SelectNextControl (buttonShowObjectList, true, true, true, true);
                }
            }
            // The bar with the button back to the list is shown only while some other editor is
            // visible.
            panelShowObjectList.Visible = !controlObjectList.Equals (controlToShow);
            // A leftover box array view is hidden like the fixed editors whenever another control
            // is shown.
            if (ActiveView != null)
            {
                ActiveView.Visible = ActiveView.Equals (controlToShow);
            }
            ResumeLayout ();
        }

        /// <summary>
        /// Click handler of the button that returns to the object list.
        /// </summary>
        private void ViewControlAsObjectList (object sender, EventArgs e)
        {
            ShowControlType (controlObjectList);
        }

        /// <summary>
        /// Forwards keys pressed in the hosted window container to the selected external source;
        /// with any other selection they are dropped.
        /// </summary>
        private void ExtGUI_KeyPressed (object sender, KeyPressArgs e)
        {
            ExternalSourceAdapter externalSource = project.SelectedSoundSource as ExternalSourceAdapter;
            if (externalSource != null)
            {
                externalSource.SendKeyToGui (e.Key);
            }
        }

        /// <summary>
        /// Repaints the dock and the hosted window container when the theme changes.
        /// </summary>
        private void ControlExtGui_Changed ()
        {
            Invalidate ();
            extGUI.Invalidate ();
        }
        #endregion

        /// <summary>
        /// True re-runs the selection logic with this dock as sender, so the list check does not
        /// skip it and the editor for the current selection is shown; false shows the object list.
        /// </summary>
        internal void SelectObjectList (bool showObjectList)
        {
            if (showObjectList)
            {
                HandleProjectChanged (this, new System.EventArgs ());
            }
            else
            {
                ShowControlType (controlObjectList);
            }

        }

        /// <summary>
        /// The designer container and the current loudspeaker binding are disposed together, only
        /// when disposing and only when a container exists.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose ();
                _lineArrayAutoArrangeController.Dispose();
            }
            base.Dispose (disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (ObjectPropertiesDock));
            this.panelIndividualControls = new System.Windows.Forms.Panel ();
            this.panelShowObjectList = new System.Windows.Forms.Panel ();
            this.buttonShowObjectList = new System.Windows.Forms.Button ();
            this.panelShowObjectList.SuspendLayout ();
            this.SuspendLayout ();
            this.panelShowObjectList.Controls.Add (this.buttonShowObjectList);
            resources.ApplyResources (this.panelShowObjectList, "panelShowObjectList");
            this.panelShowObjectList.Name = "panelShowObjectList";
            resources.ApplyResources (this.buttonShowObjectList, "buttonShowObjectList");
            this.buttonShowObjectList.Name = "buttonShowObjectList";
            this.buttonShowObjectList.UseVisualStyleBackColor = true;
            this.buttonShowObjectList.Click += new System.EventHandler (this.ViewControlAsObjectList);
            // The editors created in the constructor get their designer resources here; some
            // resource keys end in 1 and the names match those keys.
            resources.ApplyResources (this.extGUI, "extGUI");
            this.extGUI.Name = "extGUI";
            resources.ApplyResources (this.controlSoundSourceLoudspeaker, "controlSoundSourceLoudspeaker1");
            this.controlSoundSourceLoudspeaker.Name = "controlSoundSourceLoudspeaker1";
            resources.ApplyResources (this.controlAudienceZone, "controlAudienceZone");
            this.controlAudienceZone.Name = "controlAudienceZone";
            resources.ApplyResources (this.controlReceiver, "controlReceiver1");
            this.controlReceiver.Name = "controlReceiver1";
            resources.ApplyResources (this.controlObjectList, "controlObjectList");
            this.controlObjectList.Name = "controlObjectList";
            resources.ApplyResources (this.controlSoundSource, "controlSoundSource");
            this.controlSoundSource.Name = "controlSoundSource";
            resources.ApplyResources (this.controlSectionPlane, "controlSectionPlane");
            this.controlSectionPlane.Name = "controlSectionPlane";
            resources.ApplyResources (this.panelIndividualControls, "panelIndividualControls");
            this.panelIndividualControls.Name = "panelIndividualControls";
            // Every editor is a child of the same panel, which is what lets ShowControlType switch
            // between them purely by visibility.
            this.panelIndividualControls.Controls.Add (this.controlSoundSourceLoudspeaker);
            this.panelIndividualControls.Controls.Add (this.extGUI);
            this.panelIndividualControls.Controls.Add (this.controlAudienceZone);
            this.panelIndividualControls.Controls.Add (this.controlReceiver);
            this.panelIndividualControls.Controls.Add (this.controlObjectList);
            this.panelIndividualControls.Controls.Add (this.controlSoundSource);
            this.panelIndividualControls.Controls.Add (this.controlSectionPlane);
            this.AutoHidePortion = 307D;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources (this, "$this");
            this.Controls.Add (this.panelIndividualControls);
            this.Controls.Add (this.panelShowObjectList);
            // The dock may float or dock left or right; HideOnClose makes closing hide the panel
            // instead of disposing it, so the editors and handlers survive being closed.
            this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft
            | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight;
            this.HideOnClose = true;
            this.Name = "DockContentObjectProperties";
            this.ShowIcon = false;
            this.panelShowObjectList.ResumeLayout (false);
            this.ResumeLayout (false);
            this.PerformLayout ();

        }

        /// <summary>
        /// Compares by reference, so only the entry whose Tag is the very object selected matches,
        /// not one that is merely equal to it.
        /// </summary>
        private bool ObjectCollectionHostIsHighlighted(IPanelModel objectCollectionHostCollection)
        {
            return objectCollectionHostCollection.Tag == (object) project.SelectedSoundSource;
        }
    }
}
