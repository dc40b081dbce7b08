/*
 * Copies the selected audience zone's layout onto other zones that are checked in a tree,
 * optionally creating new area groups or extending existing ones. The constructor records the
 * source zone and its index, lists every other zone under one root node, and collects the area
 * groups that touch the source zone. OK maps each checked node back to a zone index, skipping the
 * source, and calls TransformAndLink with the chosen groups. CheckZone is published through
 * StaticState.ActiveDocument, and closing clears that entry only if it still targets this form.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus;
using BRASATRA.Focus.GUI.WinForms;
using Charting;

namespace Licensing
{
	internal class CopyProfileForm : Form
	{
		private readonly SoundScene		scene;
		private readonly AudienceZone	sourceZone;
		/// <summary>
		/// Position of the source zone in scene.AudienceZones. The source has no tree node, so tree
		/// indexes at or after this position are one lower than the matching zone index.
		/// </summary>
		private readonly int	sourceIndex;
		private readonly bool	hasGroups;
		/// <summary>
		/// Height added or removed when the options section toggles. It leaves out the
		/// extend-groups panel when no group touches the source zone.
		/// </summary>
		private readonly int	optionsHeight;
		private bool	optionsVisible;
		/// <summary>
		/// Guards HandleAfterCheck against reentry, since setting Checked on other nodes raises
		/// AfterCheck again.
		/// </summary>
		private bool	updatingChecks;
		private System.ComponentModel.IContainer	components;
		private System.Windows.Forms.Button			buttonOK;
		private System.Windows.Forms.Button			buttonCancel;
		private System.Windows.Forms.Label			labelTo;
		private System.Windows.Forms.Label			labelFrom;
		private System.Windows.Forms.Label			labelZoneName;
		private System.Windows.Forms.Panel			panel1;
		private System.Windows.Forms.Panel			panelCreateNewGroups;
		private System.Windows.Forms.CheckBox		checkBoxCreateGroupsAcrossZones;
		private System.Windows.Forms.Panel			panelExtendZones;
		private System.Windows.Forms.CheckedListBox	checkedListBoxGroups;
		private System.Windows.Forms.CheckBox		checkBoxExtendAreaGroups;
		private EtchedLabel dividerLabel1;
		private SmallButton smallButtonToggleOptions;
		private NoDoubleClickTreeView treeViewDoubleClickSave1;
		private System.Windows.Forms.Label labelCreateGroupsAcrossZones;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panelOKButton;
		public CopyProfileForm(SoundScene soundScene, IProjectSettings settings)
		{
			new FormStateKeeper(this, true);
			InitializeComponent();
			buttonCancel.Text	= Strings.CommonLabelCancel;
			buttonOK.Text		= Strings.CommonLabelOk;
			// With no selected zone there is nothing to copy from, so no field is set and the
			// dialog closes when it loads.
			if (soundScene.SelectedZone == null) { return; }
			scene		= soundScene;
			sourceZone	= scene.SelectedZone;
			sourceIndex	= scene.AudienceZones.IndexOf(sourceZone);
			labelZoneName.Text	= sourceZone.Label;
			treeViewDoubleClickSave1.Nodes.Clear();
			treeViewDoubleClickSave1.Nodes.Add(Strings.FormCopyAreasAllZones);
			foreach (AudienceZone t in scene.AudienceZones) if (t != sourceZone) treeViewDoubleClickSave1.Nodes[0].Nodes.Add(t.Label);
			treeViewDoubleClickSave1.ExpandAll();
			var matchingGroups = new System.Collections.Generic.List<AudienceAreaGroup>();
			// The break adds each group once, at the first source area it contains. A group
			// holding two of the source's areas appears once, and a group holding none is skipped.
			foreach (var group in soundScene.AudienceZoneManager.Shapes)
				for (int j = 0; j < sourceZone.Geometry.AreaCount; j++)
				{
					if (group.ContainsItem(sourceZone.Geometry.GetArea(j)) == false) continue;
					matchingGroups.Add(group); break;
				}
			hasGroups		= matchingGroups.Count > 0;
			optionsHeight	= panelCreateNewGroups.Height + (hasGroups ? panelExtendZones.Height : 0);
			panelCreateNewGroups.Visible	= false;
			panelExtendZones.Visible		= false;
			foreach (var matchingGroup in matchingGroups) {
				checkedListBoxGroups.Items.Add(matchingGroup);
				checkedListBoxGroups.SetItemChecked(checkedListBoxGroups.Items.Count - 1, true);
			}
			Icon				= settings.ProductIconFile;
			Font				= new System.Drawing.Font(System.Drawing.SystemFonts.MessageBoxFont.FontFamily, 12f, System.Drawing.GraphicsUnit.Pixel);
			smallButtonToggleOptions.Symbol = SmallButtonSymbol.ArrowDown;
			// The form starts with both option panels hidden, so their full heights come off.
			// HandleLoad adds optionsHeight back if the saved state is expanded.
			Height				-= panelCreateNewGroups.Height + panelExtendZones.Height;
			// Other code can call this delegate with a zone index to check that zone and run the
			// OK action directly.
			StaticState.ActiveDocument	= CheckZone;
		}
		/// <summary>
		/// A null node, or one outside the root's children, gives index -1 and falls to the else
		/// branch, which reselects the source zone and highlights its label. For example, zones A,
		/// B, C, D with source B (index 1) show A, C, D; picking C (tree index 1) selects zone
		/// index 2.
		/// </summary>
		private void HandleAfterSelect(object sender, TreeViewEventArgs e)
		{
			int i	= treeViewDoubleClickSave1.Nodes[0].Nodes.IndexOf(e.Node);
			if (i >= 0 && i < treeViewDoubleClickSave1.Nodes[0].Nodes.Count) {
				if (i >= sourceIndex) i++;
				scene.SetSelected(this, scene.AudienceZones[i]);
				labelZoneName.BackColor	= SystemColors.Control;
				labelZoneName.ForeColor	= SystemColors.ControlText;
			} else {
				labelZoneName.BackColor	= SystemColors.Highlight;
				labelZoneName.ForeColor	= SystemColors.HighlightText;
				scene.SetSelected(this, sourceZone);
			}
		}
		/// <summary>
		/// New groups take precedence: each source area gets a group named after the area and
		/// holding its identifier, and these groups are appended to the manager's shapes.
		/// Otherwise, when extending is chosen, the checked existing groups are passed. With
		/// neither option, the list stays empty.
		/// </summary>
		private void HandleOkClick(object sender, System.EventArgs e)
		{
			var t	= new System.Collections.Generic.List<AudienceAreaGroup>();
			if (checkBoxCreateGroupsAcrossZones.Checked) {
				for (int i = 0; i < sourceZone.Geometry.AreaCount; i++) {
					var g	= new AudienceAreaGroup();
					g.Name	= sourceZone.Geometry.GetArea(i).Label;
					g.Guids.Add(sourceZone.Geometry.GetArea(i).Identifier);
					t.Add(g);
				}
				scene.AudienceZoneManager.Shapes.AddRange(t);
			} else if (checkBoxExtendAreaGroups.Checked) {
				foreach (object item in checkedListBoxGroups.CheckedItems) t.Add(item as AudienceAreaGroup);
			}
			for (int i = 0; i < treeViewDoubleClickSave1.Nodes[0].Nodes.Count; i++) {
				if (treeViewDoubleClickSave1.Nodes[0].Nodes[i].Checked == false) continue;
				int k	= i >= sourceIndex ? i + 1 : i;
				// Both branches link the target. When the target's Thickness is below the source's
				// area count, the target's visibility is also updated with false.
				if (scene.AudienceZones[k].Thickness >= sourceZone.Geometry.AreaCount) {
					sourceZone.Geometry.TransformAndLink(scene.AudienceZones[k], t);
				} else {
					sourceZone.Geometry.TransformAndLink(scene.AudienceZones[k], t);
					scene.AudienceZones[k].Geometry.UpdateVisibility(scene.AudienceZones[k], false);
				}
			}
			Close();
			scene.SetSelected(this, sourceZone);
		}
		private void HandleZoneNameClick(object sender, System.EventArgs e)
		{
			treeViewDoubleClickSave1.SelectedNode	= null;
			HandleAfterSelect(this, new TreeViewEventArgs(null));
		}
		private void HandleCancelClick(object sender, System.EventArgs e)
		{
			scene.SetSelected(this, sourceZone);
		}
		/// <summary>
		/// Checking either option clears the other, so at most one group option is active. The
		/// group list is enabled only while extending is chosen.
		/// </summary>
		private void HandleCreateGroupsCheckedChanged(object sender, System.EventArgs e)
		{
			if (checkBoxCreateGroupsAcrossZones.Checked) checkBoxExtendAreaGroups.Checked = false;
		}
		private void HandleExtendGroupsCheckedChanged(object sender, System.EventArgs e)
		{
			if (checkBoxExtendAreaGroups.Checked) checkBoxCreateGroupsAcrossZones.Checked = false;
			checkedListBoxGroups.Enabled	= checkBoxExtendAreaGroups.Checked;
		}
		private void HandleDividerClick(object sender, System.EventArgs e)
		{
			HandleToggleOptions(sender, e);
		}
		private void HandleFormClosing(object sender, FormClosingEventArgs e)
		{
			MainForm.Settings2.FormCopyAreas_ShowAreaGroups = smallButtonToggleOptions.Symbol == SmallButtonSymbol.ArrowUp;
			if (StaticState.ActiveDocument is System.Delegate active && active.Target == this) StaticState.ActiveDocument = null;
		}
		private void HandleLoad(object sender, System.EventArgs e)
		{
			smallButtonToggleOptions.Symbol		= MainForm.Settings2.FormCopyAreas_ShowAreaGroups ? SmallButtonSymbol.ArrowUp : SmallButtonSymbol.ArrowDown;
			if (scene == null) { Close(); return; }
			UpdateOptionsVisibility();
		}
		private void HandleToggleOptions(object sender, System.EventArgs e)
		{
			smallButtonToggleOptions.Symbol	= smallButtonToggleOptions.Symbol == SmallButtonSymbol.ArrowDown ? SmallButtonSymbol.ArrowUp : SmallButtonSymbol.ArrowDown;
			UpdateOptionsVisibility();
		}
		/// <summary>
		/// Acts only when the arrow and the panel visibility disagree, so repeated calls do not
		/// change the height twice.
		/// </summary>
		private void UpdateOptionsVisibility()
		{
			SuspendLayout();
			if (smallButtonToggleOptions.Symbol == SmallButtonSymbol.ArrowDown && panelCreateNewGroups.Visible) {
				panelCreateNewGroups.Visible	= false;
				panelExtendZones.Visible		= false;
				Height			-= optionsHeight;
			} else if (smallButtonToggleOptions.Symbol == SmallButtonSymbol.ArrowUp && panelCreateNewGroups.Visible == false) {
				panelCreateNewGroups.Visible	= true;
				panelExtendZones.Visible		= hasGroups;
				Height			+= optionsHeight;
			}
			ResumeLayout();
		}
		private void HandleNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Clicks >= 2) e.Node.Checked = !e.Node.Checked;
		}
		/// <summary>
		/// Unchecking a node unchecks every ancestor and up to two levels of descendants. Checking
		/// a node checks two levels of descendants, then walks up and checks each ancestor whose
		/// children are all checked. With a root and three zone nodes, checking the root checks all
		/// three, and unchecking one zone unchecks the root.
		/// </summary>
		private void HandleAfterCheck(object sender, TreeViewEventArgs e)
		{
			if (updatingChecks) return;
			updatingChecks = true;
			if (!e.Node.Checked) {
				var t	= e.Node;
				while (t.Parent != null) {
					t		= t.Parent;
					t.Checked	= false;
				}
				for (int i = 0; i < e.Node.Nodes.Count; i++) {
					e.Node.Nodes[i].Checked	= false;
					for (int j = 0; j < e.Node.Nodes[i].Nodes.Count; j++) {
						e.Node.Nodes[i].Nodes[j].Checked	= false;
					}
				}
			} else {
				for (int i = 0; i < e.Node.Nodes.Count; i++) {
					e.Node.Nodes[i].Checked	= true;
					for (int j = 0; j < e.Node.Nodes[i].Nodes.Count; j++) {
						e.Node.Nodes[i].Nodes[j].Checked	= true;
					}
				}
				var p	= e.Node;
				while (p.Parent != null) {
					p	= p.Parent;
					var q	= true;
					for (int j = 0; j < p.Nodes.Count; j++) {
						if (p.Nodes[j].Checked) continue;
						q = false;
					}
					if (q) p.Checked = true;
				}
			}
			updatingChecks = false;
		}
		/// <summary>
		/// Converts a zone index to a tree index by subtracting one when the source zone lies at or
		/// before it: with the source at index 1, zone index 3 maps to tree node 2. It then runs
		/// the OK action with null arguments, which also closes the form.
		/// </summary>
		private void CheckZone(int zoneIndex)
		{
			int i	= zoneIndex;
			for (int j = 0; j <= zoneIndex; j++)
				if (sourceZone == scene.AudienceZones[j])
					i--;
			treeViewDoubleClickSave1.Nodes[0].Nodes[i].Checked	= true;
			HandleOkClick(null, null);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			var x	= new System.ComponentModel.ComponentResourceManager(typeof(CopyProfileForm));
			this.buttonOK	= new System.Windows.Forms.Button();
			this.buttonCancel	= new System.Windows.Forms.Button();
			this.labelTo	= new System.Windows.Forms.Label();
			this.labelFrom	= new System.Windows.Forms.Label();
			this.labelZoneName	= new System.Windows.Forms.Label();
			this.panel1	= new System.Windows.Forms.Panel();
			this.smallButtonToggleOptions	= new SmallButton();
			this.dividerLabel1	= new EtchedLabel();
			this.panelCreateNewGroups	= new System.Windows.Forms.Panel();
			this.labelCreateGroupsAcrossZones	= new System.Windows.Forms.Label();
			this.checkBoxCreateGroupsAcrossZones	= new System.Windows.Forms.CheckBox();
			this.panelExtendZones	= new System.Windows.Forms.Panel();
			this.label1	= new System.Windows.Forms.Label();
			this.checkedListBoxGroups	= new System.Windows.Forms.CheckedListBox();
			this.checkBoxExtendAreaGroups	= new System.Windows.Forms.CheckBox();
			this.panelOKButton	= new System.Windows.Forms.Panel();
			this.treeViewDoubleClickSave1	= new NoDoubleClickTreeView();
			this.panel1.SuspendLayout();
			this.panelCreateNewGroups.SuspendLayout();
			this.panelExtendZones.SuspendLayout();
			this.panelOKButton.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			x.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name	= "buttonOK";
			this.buttonOK.UseVisualStyleBackColor	= true;
			this.buttonOK.Click	+= new System.EventHandler(HandleOkClick);
			// 
			// buttonCancel
			// 
			x.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult	= System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name	= "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor	= true;
			this.buttonCancel.Click	+= new System.EventHandler(HandleCancelClick);
			// 
			// labelTo
			// 
			x.ApplyResources(this.labelTo, "labelTo");
			this.labelTo.Name	= "labelTo";
			// 
			// labelFrom
			// 
			x.ApplyResources(this.labelFrom, "labelFrom");
			this.labelFrom.Name	= "labelFrom";
			// 
			// labelZoneName
			// 
			this.labelZoneName.BackColor	= System.Drawing.SystemColors.Highlight;
			this.labelZoneName.BorderStyle	= System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelZoneName.Cursor	= System.Windows.Forms.Cursors.Hand;
			this.labelZoneName.ForeColor	= System.Drawing.SystemColors.HighlightText;
			x.ApplyResources(this.labelZoneName, "labelZoneName");
			this.labelZoneName.Name	= "labelZoneName";
			this.labelZoneName.Click	+= new System.EventHandler(HandleZoneNameClick);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.treeViewDoubleClickSave1);
			this.panel1.Controls.Add(this.smallButtonToggleOptions);
			this.panel1.Controls.Add(this.dividerLabel1);
			this.panel1.Controls.Add(this.labelFrom);
			this.panel1.Controls.Add(this.labelZoneName);
			this.panel1.Controls.Add(this.labelTo);
			x.ApplyResources(this.panel1, "panel1");
			this.panel1.Name	= "panel1";
			// 
			// smallButtonToggleOptions
			// 
			this.smallButtonToggleOptions.BackColor	= System.Drawing.Color.Transparent;
			this.smallButtonToggleOptions.Symbol	= SmallButtonSymbol.ArrowUp;
			this.smallButtonToggleOptions.Style	= SmallButtonStyle.Flat;
			this.smallButtonToggleOptions.Cursor	= System.Windows.Forms.Cursors.Hand;
			x.ApplyResources(this.smallButtonToggleOptions, "smallButtonToggleOptions");
			this.smallButtonToggleOptions.Name	= "smallButtonToggleOptions";
			this.smallButtonToggleOptions.Click	+= new System.EventHandler(HandleToggleOptions);
			// 
			// dividerLabel1
			// 
			x.ApplyResources(this.dividerLabel1, "dividerLabel1");
			this.dividerLabel1.AutoSize		= false;
			this.dividerLabel1.LineLengthRatio		= 10;
			this.dividerLabel1.Bordered	= System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabel1.Name		= "dividerLabel1";
			this.dividerLabel1.Click		+= new System.EventHandler(HandleDividerClick);
			// 
			// panelCreateNewGroups
			// 
			this.panelCreateNewGroups.Controls.Add(this.labelCreateGroupsAcrossZones);
			this.panelCreateNewGroups.Controls.Add(this.checkBoxCreateGroupsAcrossZones);
			x.ApplyResources(this.panelCreateNewGroups, "panelCreateNewGroups");
			this.panelCreateNewGroups.Name	= "panelCreateNewGroups";
			// 
			// labelCreateGroupsAcrossZones
			// 
			x.ApplyResources(this.labelCreateGroupsAcrossZones, "labelCreateGroupsAcrossZones");
			this.labelCreateGroupsAcrossZones.Name	= "labelCreateGroupsAcrossZones";
			// 
			// checkBoxCreateGroupsAcrossZones
			// 
			x.ApplyResources(this.checkBoxCreateGroupsAcrossZones, "checkBoxCreateGroupsAcrossZones");
			this.checkBoxCreateGroupsAcrossZones.Name	= "checkBoxCreateGroupsAcrossZones";
			this.checkBoxCreateGroupsAcrossZones.UseVisualStyleBackColor	= true;
			this.checkBoxCreateGroupsAcrossZones.CheckedChanged	+= new System.EventHandler(HandleCreateGroupsCheckedChanged);
			// 
			// panelExtendZones
			// 
			this.panelExtendZones.Controls.Add(this.label1);
			this.panelExtendZones.Controls.Add(this.checkedListBoxGroups);
			this.panelExtendZones.Controls.Add(this.checkBoxExtendAreaGroups);
			x.ApplyResources(this.panelExtendZones, "panelExtendZones");
			this.panelExtendZones.Name	= "panelExtendZones";
			// 
			// label1
			// 
			x.ApplyResources(this.label1, "label1");
			this.label1.Name	= "label1";
			// 
			// checkedListBoxGroups
			// 
			x.ApplyResources(this.checkedListBoxGroups, "checkedListBoxGroups");
			this.checkedListBoxGroups.CheckOnClick	= true;
			this.checkedListBoxGroups.FormattingEnabled	= true;
			this.checkedListBoxGroups.Name		= "checkedListBoxGroups";
			// 
			// checkBoxExtendAreaGroups
			// 
			x.ApplyResources(this.checkBoxExtendAreaGroups, "checkBoxExtendAreaGroups");
			this.checkBoxExtendAreaGroups.Name	= "checkBoxExtendAreaGroups";
			this.checkBoxExtendAreaGroups.UseVisualStyleBackColor	= true;
			this.checkBoxExtendAreaGroups.CheckedChanged	+= new System.EventHandler(HandleExtendGroupsCheckedChanged);
			// 
			// panelOKButton
			// 
			this.panelOKButton.Controls.Add(this.buttonCancel);
			this.panelOKButton.Controls.Add(this.buttonOK);
			x.ApplyResources(this.panelOKButton, "panelOKButton");
			this.panelOKButton.Name	= "panelOKButton";
			// 
			// treeViewDoubleClickSave1
			// 
			x.ApplyResources(this.treeViewDoubleClickSave1, "treeViewDoubleClickSave1");
			this.treeViewDoubleClickSave1.CheckBoxes	= true;
			this.treeViewDoubleClickSave1.Name	= "treeViewDoubleClickSave1";
			this.treeViewDoubleClickSave1.Nodes.AddRange(new System.Windows.Forms.TreeNode[]{
			((System.Windows.Forms.TreeNode)(x.GetObject("treeViewDoubleClickSave1.Nodes")))});
			this.treeViewDoubleClickSave1.ShowPlusMinus	= false;
			this.treeViewDoubleClickSave1.ShowRootLines	= false;
			this.treeViewDoubleClickSave1.AfterCheck	+= new System.Windows.Forms.TreeViewEventHandler(HandleAfterCheck);
			this.treeViewDoubleClickSave1.AfterSelect	+= new System.Windows.Forms.TreeViewEventHandler(HandleAfterSelect);
			this.treeViewDoubleClickSave1.NodeMouseClick	+= new System.Windows.Forms.TreeNodeMouseClickEventHandler(HandleNodeMouseClick);
			// 
			// FormCopyProfile
			// 
			this.AcceptButton	= this.buttonOK;
			this.AutoScaleMode	= System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton	= this.buttonCancel;
			x.ApplyResources(this, "$this");
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panelCreateNewGroups);
			this.Controls.Add(this.panelExtendZones);
			this.Controls.Add(this.panelOKButton);
			this.FormBorderStyle	= System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox	= false;
			this.MinimizeBox	= false;
			this.Name	= "FormCopyProfile";
			this.Load	+= new System.EventHandler(HandleLoad);
			this.FormClosing	+= new System.Windows.Forms.FormClosingEventHandler(HandleFormClosing);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panelCreateNewGroups.ResumeLayout(false);
			this.panelCreateNewGroups.PerformLayout();
			this.panelExtendZones.ResumeLayout(false);
			this.panelExtendZones.PerformLayout();
			this.panelOKButton.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
