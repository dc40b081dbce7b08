/*
 * Lets the user view and edit a noise spectrum's band levels in a two-column grid, and switch its
 * bandwidth type between per-band, per-octave and broadband. The caller assigns NoiseLevelModel,
 * which checks the matching radio button and builds the grid. Each value cell carries its band in
 * Tag, plus a controller that writes the edited level straight back into that same spectrum
 * object. Radio changes set LevelType and rebuild the grid, while the updating flag keeps those
 * handlers quiet when the form sets the buttons itself. Import reloads the spectrum from a file
 * and refills the grid; export writes it out.
 */
namespace Licensing
{
    using DevAge.ComponentModel.Converter;
    using FileDialogs;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using BRASATRA.Focus;
    using SourceGrid;

    internal class NoiseLevelForm : Form
    {
        /// <summary>
        /// One editor shared by every value cell FillGrid creates. It uses decimal values from -200
        /// to 150 in 0.1 steps, shown and parsed with one decimal place.
        /// </summary>
        private readonly SourceGrid.Cells.Editors.NumericUpDown levelEditor;
        private NoiseSpectrum noiseSpectrum;
        /// <summary>
        /// True while the form, not the user, sets the radio buttons or refills the grid; the
        /// CheckedChanged handlers return early when it is set.
        /// </summary>
        private bool updating;
        private IContainer components;
        private Panel panel1;
        private Button buttonImport;
        private Button buttonExport;
        private Button buttonOK;
        private Button buttonCancel;
        private OpenFileDialog openFileDialogNoiseLevel;
        private SaveFileDialog saveFileDialogNoiseLevel;
        private GroupBox groupBoxBandwidth;
        private RadioButton radioButtonThirds;
        private RadioButton radioButtonOktaves;
        private RadioButton radioButtonBroadband;
        private Grid grid;

        public NoiseLevelForm()
        {
            new FormStateKeeper(this);
            this.InitializeComponent();
            this.buttonOK.Text = Strings.CommonLabelOk;
            SourceGrid.Cells.Editors.NumericUpDown editor = new SourceGrid.Cells.Editors.NumericUpDown(typeof(decimal), 150M, -200M, 0.1M);
            editor.TypeConverter = new NumberTypeConverter(typeof(decimal), "0.0");
            editor.AllowStringConversion = true;
            this.levelEditor = editor;
            this.levelEditor.Control.DecimalPlaces = 1;
            this.levelEditor.Control.TextAlign = HorizontalAlignment.Right;
        }

        /// <summary>
        ///      Gets or sets the noise spectrum to edit. Set once before calling
        ///      ShowDialog().
        /// </summary>
        public NoiseSpectrum NoiseLevelModel
        {
            get
            {
                return this.noiseSpectrum;
            }
            // Setting Checked raises CheckedChanged. Without raising updating first, that handler
            // would write LevelType back and rebuild the grid an extra time. A LevelType outside
            // the three cases leaves the buttons unchanged. The setter must run before the form is
            // used, since FillGrid and the handlers dereference noiseSpectrum.
            set
            {
                this.updating = true;
                this.noiseSpectrum = value;
                switch (value.LevelType)
                {
                    case Level.PerOctave:
                        this.radioButtonOktaves.Checked = true;
                        break;

                    case Level.Broadband:
                        this.radioButtonBroadband.Checked = true;
                        break;

                    case Level.PerBand:
                        this.radioButtonThirds.Checked = true;
                        break;
                }
                this.FillGrid();
                this.updating = false;
            }
        }

        /// <summary>
        /// Rebuilds from scratch. Redim(1, 2) drops all earlier rows and keeps only the header row.
        /// Then one row is inserted per entry of Levels, in order: an unselectable band name in
        /// column 0, and the gain as a decimal in column 1. An empty Levels list leaves only the
        /// headers.
        /// </summary>
        private void FillGrid()
        {
            this.grid.Redim(1, 2);
            this.grid.Columns[0].Width = 100;
            this.grid.Columns[1].Width = 200;
            this.grid.FixedRows = 1;
            this.grid[0, 0] = new SourceGrid.Cells.ColumnHeader(Strings.Frequency);
            this.grid[0, 1] = new SourceGrid.Cells.ColumnHeader(Strings.NoiseLevel);
            int rowIdx = 1;
            AlternatingRowView view = new AlternatingRowView(Color.White, Color.LemonChiffon) {
                TextAlignment = DevAge.Drawing.ContentAlignment.MiddleRight
            };
            foreach (TripleValue band in this.noiseSpectrum.Levels)
            {
                this.grid.Rows.Insert(rowIdx);
                SourceGrid.Cells.Cell cell = new SourceGrid.Cells.Cell(band.Name, typeof(string)) {
                    View = view
                };
                cell.AddController(new SourceGrid.Cells.Controllers.Unselectable());
                this.grid[rowIdx, 0] = cell;
                // Tag keeps the band so the controller can find its Index after an edit. The
                // controller captures the spectrum current at fill time, so FillGrid must run
                // again whenever noiseSpectrum is replaced.
                cell = new SourceGrid.Cells.Cell(Convert.ToDecimal(band.Gain), this.levelEditor) {
                    Tag = band,
                    View = view
                };
                cell.AddController(new BandValueEditController(this.noiseSpectrum));
                this.grid[rowIdx, 1] = cell;
                rowIdx++;
            }
        }

        /// <summary>
        /// Cancelling the file dialog changes nothing. The grid is refilled only when
        /// ImportFromFile returns. On an exception, a message is shown and the grid is left as it
        /// was.
        /// </summary>
        private void ImportButtonClick(object sender, EventArgs e)
        {
            if (this.openFileDialogNoiseLevel.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            try
            {
                this.noiseSpectrum.ImportFromFile(this.openFileDialogNoiseLevel.FileName);
                this.updating = true;
                this.FillGrid();
                this.updating = false;
            }
            catch (ErrorCodeException ex)
            {
                // The two specific exception types are caught before Exception, so their Code or
                // Slot fills a specific second paragraph; any other failure shows its own message.
                ShowMessage(Strings.ErrorImportNoiseLevel + Environment.NewLine + Environment.NewLine + string.Format(Strings.ErrorImportNoiseLevelFrequency, ex.Code), MainForm.ProductTitle, s4gi.MessageIconKind.Critical);
            }
            catch (SlotException ex)
            {
                ShowMessage(Strings.ErrorImportNoiseLevel + Environment.NewLine + Environment.NewLine + string.Format(Strings.ErrorImportNoiseLevelLevel, ex.Slot), MainForm.ProductTitle, s4gi.MessageIconKind.Critical);
            }
            catch (Exception ex)
            {
                ShowMessage(Strings.ErrorImportNoiseLevel + Environment.NewLine + Environment.NewLine + ex.Message, MainForm.ProductTitle, s4gi.MessageIconKind.Critical);
            }
        }

        private static void ShowMessage(string text, string caption, s4gi.MessageIconKind icon)
        {
            s4gi.MessageBoxDialogBase box = ServiceLocator.GetCurrent().Create<s4gi.MessageBoxDialogBase>();
            box.Text = text;
            box.Caption = caption;
            box.Icon = icon;
            box.Show();
        }

        /// <summary>
        /// A radio button raises CheckedChanged both when checked and when unchecked. The Checked
        /// test lets only the newly checked one act, so one switch changes LevelType and rebuilds
        /// the grid once.
        /// </summary>
        private void OctavesCheckedChanged(object sender, EventArgs e)
        {
            if (this.updating || !this.radioButtonOktaves.Checked)
            {
                return;
            }
            this.noiseSpectrum.LevelType = Level.PerOctave;
            this.FillGrid();
        }

        private void ThirdsCheckedChanged(object sender, EventArgs e)
        {
            if (this.updating || !this.radioButtonThirds.Checked)
            {
                return;
            }
            this.noiseSpectrum.LevelType = Level.PerBand;
            this.FillGrid();
        }

        private void BroadbandCheckedChanged(object sender, EventArgs e)
        {
            if (this.updating || !this.radioButtonBroadband.Checked)
            {
                return;
            }
            this.noiseSpectrum.LevelType = Level.Broadband;
            this.FillGrid();
        }

        /// <summary>
        /// Any export failure is shown with only its message, and the form stays open.
        /// </summary>
        private void ExportButtonClick(object sender, EventArgs e)
        {
            if (this.saveFileDialogNoiseLevel.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            try
            {
                this.noiseSpectrum.ExportToFile(this.saveFileDialogNoiseLevel.FileName);
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, MainForm.ProductTitle, s4gi.MessageIconKind.Critical);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// radioButtonThirds is checked before its handler is attached, so that first check never
        /// reaches ThirdsCheckedChanged while noiseSpectrum is null. OK and Cancel close the dialog
        /// only through their DialogResult. Band edits have already reached the spectrum as each
        /// cell edit ended.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NoiseLevelForm));
            this.panel1 = new Panel();
            this.groupBoxBandwidth = new GroupBox();
            this.radioButtonThirds = new RadioButton();
            this.radioButtonOktaves = new RadioButton();
            this.radioButtonBroadband = new RadioButton();
            this.grid = new Grid();
            this.buttonImport = new Button();
            this.buttonExport = new Button();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.openFileDialogNoiseLevel = new OpenFileDialog();
            this.saveFileDialogNoiseLevel = new SaveFileDialog();
            this.panel1.SuspendLayout();
            this.groupBoxBandwidth.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.groupBoxBandwidth);
            this.panel1.Controls.Add(this.grid);
            this.panel1.Name = "panel1";
            this.groupBoxBandwidth.Controls.Add(this.radioButtonThirds);
            this.groupBoxBandwidth.Controls.Add(this.radioButtonOktaves);
            this.groupBoxBandwidth.Controls.Add(this.radioButtonBroadband);
            resources.ApplyResources(this.groupBoxBandwidth, "groupBoxBandwidth");
            this.groupBoxBandwidth.Name = "groupBoxBandwidth";
            this.groupBoxBandwidth.TabStop = false;
            resources.ApplyResources(this.radioButtonThirds, "radioButtonThirds");
            this.radioButtonThirds.Checked = true;
            this.radioButtonThirds.Name = "radioButtonThirds";
            this.radioButtonThirds.TabStop = true;
            this.radioButtonThirds.UseVisualStyleBackColor = true;
            this.radioButtonThirds.CheckedChanged += new EventHandler(this.ThirdsCheckedChanged);
            resources.ApplyResources(this.radioButtonOktaves, "radioButtonOktaves");
            this.radioButtonOktaves.Name = "radioButtonOktaves";
            this.radioButtonOktaves.UseVisualStyleBackColor = true;
            this.radioButtonOktaves.CheckedChanged += new EventHandler(this.OctavesCheckedChanged);
            resources.ApplyResources(this.radioButtonBroadband, "radioButtonBroadband");
            this.radioButtonBroadband.Name = "radioButtonBroadband";
            this.radioButtonBroadband.UseVisualStyleBackColor = true;
            this.radioButtonBroadband.CheckedChanged += new EventHandler(this.BroadbandCheckedChanged);
            resources.ApplyResources(this.grid, "_grid");
            this.grid.EnableSort = true;
            this.grid.Name = "_grid";
            this.grid.OptimizeMode = CellOptimizeMode.ForColumns;
            this.grid.SelectionMode = GridSelectionMode.Row;
            this.grid.TabStop = true;
            this.grid.ToolTipText = "";
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new EventHandler(this.ImportButtonClick);
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new EventHandler(this.ExportButtonClick);
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.openFileDialogNoiseLevel.DefaultExt = "exn";
            resources.ApplyResources(this.openFileDialogNoiseLevel, "openFileDialogNoiseLevel");
            this.saveFileDialogNoiseLevel.DefaultExt = "exn";
            resources.ApplyResources(this.saveFileDialogNoiseLevel, "saveFileDialogNoiseLevel");
            base.AcceptButton = this.buttonOK;
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            base.CancelButton = this.buttonCancel;
            resources.ApplyResources(this, "$this");
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.buttonOK);
            base.Controls.Add(this.buttonExport);
            base.Controls.Add(this.buttonImport);
            base.Controls.Add(this.panel1);
            base.MinimizeBox = false;
            this.Name = "FormEditNoiseLevel";
            base.ShowIcon = false;
            this.panel1.ResumeLayout(false);
            this.groupBoxBandwidth.ResumeLayout(false);
            this.groupBoxBandwidth.PerformLayout();
            base.ResumeLayout(false);
        }

        private class BandValueEditController : SourceGrid.Cells.Controllers.ControllerBase
        {
            private readonly NoiseSpectrum spectrum;

            public BandValueEditController(NoiseSpectrum spectrum)
            {
                this.spectrum = spectrum;
            }

            /// <summary>
            /// Reads the band from the cell's Tag and the cell value as a double. For example, an
            /// entry of 72.5 calls SetBandLevel(band.Index, 72.5) before the base handler runs.
            /// </summary>
            public override void OnEditEnded(CellContext sender, EventArgs e)
            {
                TripleValue band = (TripleValue) ((SourceGrid.Cells.Cell) sender.Cell).Tag;
                double value = Convert.ToDouble(sender.Value);
                this.spectrum.SetBandLevel(band.Index, value);
                base.OnEditEnded(sender, e);
            }
        }

        private class AlternatingRowView : SourceGrid.Cells.Views.Cell
        {
            private DevAge.Drawing.VisualElements.IVisualElement primaryBackground;
            private DevAge.Drawing.VisualElements.IVisualElement alternateBackground;

            public AlternatingRowView(Color primaryColor, Color alternateColor)
            {
                this.PrimaryBackground = new DevAge.Drawing.VisualElements.BackgroundSolid(primaryColor);
                this.AlternateBackground = new DevAge.Drawing.VisualElements.BackgroundSolid(alternateColor);
            }

            private DevAge.Drawing.VisualElements.IVisualElement PrimaryBackground
            {
                get
                {
                    return this.primaryBackground;
                }
                set
                {
                    this.primaryBackground = value;
                }
            }

            private DevAge.Drawing.VisualElements.IVisualElement AlternateBackground
            {
                get
                {
                    return this.alternateBackground;
                }
                set
                {
                    this.alternateBackground = value;
                }
            }

            protected override void PrepareView(CellContext context)
            {
                base.PrepareView(context);
                // IEEERemainder(row, 2) is ±1 for odd rows and 0 for even rows. Row 3 gives 3 −
                // 2·2 = −1, absolute value 1, so it takes the primary (white) background; row 4
                // gives 0, so it takes the alternate one.
                base.Background = (Math.Abs(Math.IEEERemainder(context.Position.Row, 2.0)) > double.Epsilon) ? this.PrimaryBackground : this.AlternateBackground;
            }
        }
    }
}
