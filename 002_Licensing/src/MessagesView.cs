/*
 * Lists validation messages grouped by the canvas item they belong to, with a severity icon and
 * text on each row, or shows a placeholder label when there are none. A double-click or Return on
 * a row stores that row's item in BoundKey and raises Refreshed. The close button raises Refreshed
 * without changing BoundKey.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Licensing
{
    internal class MessagesView : UserControl, IDataBinding
    {
        private const string ErrorKey = "error";
        private const string WarningKey = "warning";
        private const string SuccessKey = "success";
        private const string InfoKey = "info";
        /// <summary>
        /// These map a severity to an image key and to display text. InProgress has no entry, so
        /// such messages must be filtered out before any lookup.
        /// </summary>
        private Dictionary<BRASATRA.Focus.DerivedModel.Severity, string> _imageKeys;
        private Dictionary<BRASATRA.Focus.DerivedModel.Severity, string> _severityTexts;

        private ICanvasItem _boundKey;
        /// <summary>
        /// Backing delegate for Refreshed, kept as a field so it can be handed to
        /// EventRaiser.Raise.
        /// </summary>
        private Action _refreshed;

        private IContainer components;
        private Panel panelListview;
        private ListView _messagesList;
        private ColumnHeader columnHeaderLimitType;
        private ColumnHeader columnHeaderMessage;
        private Button _closeButton;
        private Label _labelNoMessagesAvailable;


        public MessagesView(s4dti.ThemeManager formFactory, IProjectSettings engineeringFont)
        {
            // The project font is set before the child controls are created.
            Font = engineeringFont.DefaultFont;
            InitializeComponent();
            InitializeImages(formFactory);

            _labelNoMessagesAvailable.Visible = false;

            // Handled only once; see OnFirstLoad.
            Load += OnFirstLoad;
        }


        #region IDataBinding Members

        /// <summary>
        /// Null until a message is chosen; it keeps its last value when a choice is made with
        /// nothing selected.
        /// </summary>
        public ICanvasItem BoundKey
        {
            get { return _boundKey; }

            private set { _boundKey = value; }
        }

        public event Action Refreshed
        {
            add { _refreshed = (Action) Delegate.Combine(_refreshed, value); }

            remove { _refreshed = (Action) Delegate.Remove(_refreshed, value); }
        }

        public void ShowMessagesByCategory(Dictionary<ICanvasItem, List<ValidationIssue>> messages)
        {
            // Items and groups are both cleared, so each call replaces the previous content.
            _messagesList.Items.Clear();
            _messagesList.Groups.Clear();

            // This counts items, not messages: an item whose messages are all InProgress still
            // gets a group, and the list stays visible with no rows for it.
            if (messages.Count == 0)
            {
                _labelNoMessagesAvailable.Visible = true;
                _messagesList.Visible = false;
            }
            else
            {
                _labelNoMessagesAvailable.Visible = false;
                _messagesList.Visible = true;
                foreach (ICanvasItem parameterSetup in messages.Keys)
                {
                    var group = new ListViewGroup(parameterSetup.Label, HorizontalAlignment.Left);

                    _messagesList.Groups.Add(group);

                    // The InProgress filter must stay before Select, because the lookup
                    // dictionaries have no entry for it; Tag keeps the item for
                    // BindSelectedMessage.
                    ListViewItem[] items = messages[parameterSetup]
                        .Where(document => document.Severity != BRASATRA.Focus.DerivedModel.Severity.InProgress)
                        .Select(document => new ListViewItem(new[] {_severityTexts[document.Severity], document.Message})
                            {Group = group, Tag = parameterSetup, ImageKey = _imageKeys[document.Severity]}).ToArray();

                    _messagesList.Items.AddRange(items);
                }
                // The columns are fitted to the content just added.
                AutoResizeColumns();
            }
        }

        #endregion

        private void OnFirstLoad(object sender, EventArgs e)
        {
            // Removes itself so that only the first Load gives the close button focus.
            Load -= OnFirstLoad;
            _closeButton.Select();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set after base.OnLoad on every Load, replacing the designer size.
            Size = new Size(500, 300);
        }

        private void InitializeImages(s4dti.ThemeManager formFactory)
        {
            _imageKeys = new Dictionary<BRASATRA.Focus.DerivedModel.Severity, string>
            {
                {BRASATRA.Focus.DerivedModel.Severity.Success, SuccessKey},
                {BRASATRA.Focus.DerivedModel.Severity.Info, InfoKey},
                {BRASATRA.Focus.DerivedModel.Severity.Warning, WarningKey},
                {BRASATRA.Focus.DerivedModel.Severity.Error, ErrorKey}
            };

            _severityTexts = new Dictionary<BRASATRA.Focus.DerivedModel.Severity, string>
            {
                {BRASATRA.Focus.DerivedModel.Severity.Success, BRASATRA.Focus.Strings.MessageTypeSuccess},
                {BRASATRA.Focus.DerivedModel.Severity.Info, BRASATRA.Focus.Strings.MessageTypeInfo},
                {BRASATRA.Focus.DerivedModel.Severity.Warning, BRASATRA.Focus.Strings.MessageTypeWarning},
                {BRASATRA.Focus.DerivedModel.Severity.Error, BRASATRA.Focus.Strings.MessageTypeError}
            };

            var images = new ImageList();
            // Success uses the theme image named ok; the other three use their key names.
            images.Images.Add(SuccessKey, formFactory.GetImage("ok").Image);
            images.Images.Add(InfoKey, formFactory.GetImage(InfoKey).Image);
            images.Images.Add(WarningKey, formFactory.GetImage(WarningKey).Image);
            images.Images.Add(ErrorKey, formFactory.GetImage(ErrorKey).Image);

            // The ImageKey values set on list rows resolve against this list.
            _messagesList.SmallImageList = images;
        }

        private void AutoResizeColumns()
        {
            for (int i = 0; i < _messagesList.Columns.Count; i++)
                _messagesList.Columns[i].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        private void OnMessagesListMouseDoubleClick(object sender, MouseEventArgs e)
        {
            BindSelectedMessage();
        }

        private void BindSelectedMessage()
        {
            // With no selection BoundKey is left as it was, yet Refreshed is still raised.
            if (_messagesList.SelectedItems != null && _messagesList.SelectedItems.Count > 0)
                BoundKey = (ShapeBase) _messagesList.SelectedItems[0].Tag;
            EventRunner.EventRaiser.Raise(_refreshed);
        }

        private void OnCloseButtonClick(object sender, EventArgs e)
        {
            // Closing raises the same event as choosing, with BoundKey unchanged; this button's
            // DialogResult is set to Cancel in InitializeComponent.
            EventRunner.EventRaiser.Raise(_refreshed);
        }

        private void OnMessagesListKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return acts here; other keys keep the list's default navigation.
            if (e.KeyCode != Keys.Return)
                return;
            BindSelectedMessage();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MessagesView));
            panelListview = new Panel();
            _labelNoMessagesAvailable = new Label();
            _messagesList = new ListView();
            columnHeaderLimitType = new ColumnHeader();
            columnHeaderMessage = new ColumnHeader();
            _closeButton = new Button();
            panelListview.SuspendLayout();
            SuspendLayout();
            // 
            // panelListview
            // 
            resources.ApplyResources(panelListview, "panelListview");
            panelListview.BackColor = Color.White;
            panelListview.Controls.Add(_labelNoMessagesAvailable);
            panelListview.Controls.Add(_messagesList);
            panelListview.Name = "panelListview";
            // 
            // _labelNoMessagesAvailable
            // 
            resources.ApplyResources(_labelNoMessagesAvailable, "_labelNoMessagesAvailable");
            _labelNoMessagesAvailable.Name = "_labelNoMessagesAvailable";
            // 
            // _messagesList
            // 
            _messagesList.Columns.AddRange(new[] {columnHeaderLimitType, columnHeaderMessage});
            resources.ApplyResources(_messagesList, "_messagesList");
            _messagesList.FullRowSelect = true;
            _messagesList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _messagesList.HideSelection = false;
            _messagesList.MultiSelect = false;
            _messagesList.Name = "_messagesList";
            _messagesList.UseCompatibleStateImageBehavior = false;
            _messagesList.View = View.Details;
            _messagesList.KeyDown += OnMessagesListKeyDown;
            _messagesList.MouseDoubleClick += OnMessagesListMouseDoubleClick;
            // 
            // columnHeaderLimitType
            // 
            resources.ApplyResources(columnHeaderLimitType, "columnHeaderLimitType");
            // 
            // columnHeaderMessage
            // 
            resources.ApplyResources(columnHeaderMessage, "columnHeaderMessage");
            // 
            // _closeButton
            // 
            resources.ApplyResources(_closeButton, "_closeButton");
            _closeButton.DialogResult = DialogResult.Cancel;
            _closeButton.Name = "_closeButton";
            _closeButton.UseVisualStyleBackColor = true;
            _closeButton.Click += OnCloseButtonClick;
            // 
            // MessagesView
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_closeButton);
            Controls.Add(panelListview);
            Name = "ProjectMessagesView";
            panelListview.ResumeLayout(false);
            panelListview.PerformLayout();
            ResumeLayout(false);
        }
    }
}
