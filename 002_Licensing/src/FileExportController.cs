using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus;
using s4fgi;
using FileDialogs;
using s4gwi;
using Signals;

namespace Licensing
{
    /// <summary>
    /// The calculations and exporting of FIR filters
    /// </summary>
    internal class FileExportController
    {
        /// <summary>
        /// Writer lists are shared by all instances; the order of transferWriters matches the order
        /// of the dialog's file-type list, and index 0 is the default.
        /// </summary>
        static FileExportController()
        {
            transferWriters = new List<TransferWriterBase>();
            transferWriters.Add(new TransferWriterOne());
            transferWriters.Add(new TransferWriterTwo());
            transferWriters.Add(new TransferWriterThree());
            transferWriters.Add(new TransferWriterFour());
            transferWriters.Add(new TransferWriterFive());

            fileWriters = new List<FileWriter>();
            fileWriters.Add(new QFlexWriter());
        }

        public FileExportController(ISoundSourceItem sourceItem, IPermissionCheck permissionCheck)
        {
            this.permissionCheck = permissionCheck;
            this.sourceItem = sourceItem;
        }

        public void Export()
        {
            // Sources in this mode always take the QFlex path and skip both the permission check
            // and the FIR calculation.
            if (sourceItem.Mode == TransportState.Paused)
            {
                ExportQFlex();
                return;
            }

            // FIR export runs only if the source can be read; otherwise nothing happens and no
            // message is shown.
            if (permissionCheck.CanRead(sourceItem))
            {
                ExportFirFilters();
            }
        }

        private void ExportQFlex()
        {
            // The QFlex writer is looked up by its display name, so that name has to match the
            // writer's FileTypeName text exactly.
            IEnumerable<FileWriter> qflexExporters = fileWriters.Where(writer => writer.FileTypeName == "Tannoy QFlex Beam Steering Files");

            if (qflexExporters.Count() == 0)
            {
                throw new Exception("To transfer function writer for QFlex beam steering files avaliable.");
            }

            string filePrefix;
            FileWriter exporter = qflexExporters.ElementAt(0);

            // A cancelled dialog ends the export without writing anything.
            if (ShowQFlexSaveDialog(out filePrefix, exporter))
            {
                WriterSettings selectedTf = this.CreateWriterSettings();

                exporter.Write(filePrefix, selectedTf);
            }
        }

        private static bool ShowQFlexSaveDialog(out string filePrefix, FileWriter exporter)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter =
                exporter.FileTypeName + " (*." + exporter.Extension + ")|*." + exporter.Extension + "|" +
                Strings.TextAllFiles + " (*.*)|*.*";

            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            // No extension is added because the returned name is only used as a prefix for the
            // files the writer creates.
            saveFileDialog.AddExtension = false;
            saveFileDialog.Title = Strings.TextSaveFirDataTo;
            saveFileDialog.FileName = "Basename_box%Boxnumber%.bef";
            saveFileDialog.DefaultExt = "";

            if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                filePrefix = "";
                saveFileDialog.Dispose();

                return false;
            }

            // The extension is dropped and the folder rebuilt with a backslash, so "C:\a\x.bef"
            // becomes the prefix "C:\a\x".
            filePrefix = System.IO.Path.GetDirectoryName(saveFileDialog.FileName) + "\\" + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
            saveFileDialog.Dispose();

            return true;
        }

        private WriterSettings CreateWriterSettings()
        {
            List<ChannelEntry> cabinets = new List<ChannelEntry>();

            // One entry per filter response of the session, in session order, with empty names and no extra data.
            for (int i = 0; i < sourceItem.Session.Items.Count; i++)
            {
                cabinets.Add(new ChannelEntry("", "", sourceItem.Session.Items[i], null));
            }

            return new WriterSettings(sourceItem.Owner.NameText, "", "", "", cabinets);
        }

        /// <summary>
        /// Create a FIR filter set and export it to file(s)
        /// </summary>
        private void ExportFirFilters()
        {
            audioSettings = new AudioSettings();

            SteeringModel targetFunctionExporter = (SteeringModel)ServiceLocator.GetContainer().Resolve(typeof(SteeringModel));
            ChartModel firExporter = (ChartModel)ServiceLocator.GetContainer().Resolve(typeof(ChartModel));
            RulerModel graphicalExporter = (RulerModel)ServiceLocator.GetContainer().Resolve(typeof(RulerModel));

            SyncedValueBinder bruExporter = new SyncedValueBinder(targetFunctionExporter, audioSettings);
            SyncedItemBinder gllExporter = new SyncedItemBinder(firExporter, audioSettings);
            // A factor differing from 1.0 by more than 1e-8 counts as needing an offset, which
            // avoids false positives from rounding.
            double maxGroupDelay = Normalizer.GetNormalizationFactor(this.sourceItem.Session.Items);

            bool needOffset = Math.Abs(maxGroupDelay - 1.0) > 1e-8;
            ModeBinder exportFirCombiner = new ModeBinder(graphicalExporter, bruExporter, gllExporter, audioSettings, needOffset);

            // Reset decides Mode; only the Primary outcome leads to saving, and any other leaves the
            // export without files.
            exportFirCombiner.Reset();

            if (exportFirCombiner.Mode == ModeBinder.ModeState.Primary)
            {
                // With Loop set, Release takes the normalization factor; otherwise it stays at 1.
                if (audioSettings.Loop)
                {
                    audioSettings.Release = maxGroupDelay;
                }
                else
                {
                    audioSettings.Release = 1;
                }

                SaveFirFilters();
            }
        }

        private void SaveFirFilters()
        {
            // create a list of the supported file types
            List<FileType> exportTypes = transferWriters.Select(writer => new FileType(writer.Extension, writer.FileTypeName)).ToList();

            // create the filter object
            ISaveFileDialog saveFileDialog = CreateFirSaveDialog(exportTypes);

            if (saveFileDialog.Validate())
            {
                // Write permission is checked only after a file is chosen; when it is missing, a
                // message dialog is set up and nothing is written.
                if (!permissionCheck.CanWrite(this.sourceItem))
                {
                    MessageDialog target = ServiceLocator.GetCurrent().Create<MessageDialog>();
                    target.Text = "System Definition not licensed for FIRMaker.";
                    target.Icon = MessageIcon.Critical;
                    return;
                }

                // get a file name and an exporter
                int index = exportTypes.IndexOf(saveFileDialog.SelectedFileType);
                // If the chosen type is not found, IndexOf returns -1, which also passes this
                // test, and transferWriters[-1] would throw; only indices of Count or more fall
                // back to the first writer.
                TransferWriterBase exporter = index < transferWriters.Count ? transferWriters[index] : transferWriters[0];

                // Drops the extension so each writer adds its own per file.
                string saveName = System.IO.Path.GetDirectoryName(saveFileDialog.SelectedFileName) + "\\" + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog.SelectedFileName);

                //save fir filters
                WriteFirFilters(saveName, exporter);
            }
        }

        /// <summary>
        /// a dialog box to browse for a file of FIR files
        /// </summary>
        /// <param name="exportTypes">the file types offered in the dialog</param>
        /// <returns>the prepared dialog</returns>
        private static ISaveFileDialog CreateFirSaveDialog(IReadOnlyList<FileType> exportTypes)
        {
            DialogFactory dialogFactory = new s4gwi.DialogFactory();
            ISaveFileDialog saveFileDialog = dialogFactory.Create<ISaveFileDialog>();
            saveFileDialog.SetFileTypes(exportTypes);
            saveFileDialog.SelectFileType(exportTypes[0]);
            saveFileDialog.SetAddExtension(false);
            saveFileDialog.SetTitle(Strings.TextSaveFirDataTo);
            saveFileDialog.SetFileName("Basename_%Channel%.csv");

            return saveFileDialog;
        }

        /// <summary>
        /// write a file of FIR files
        /// </summary>
        /// <param name="selectedPath">the path the FIR files get created in</param>
        /// <param name="selectedType">the exporter to use to create the FIR files</param>
        private void WriteFirFilters(string selectedPath, TransferWriterBase selectedType)
        {
            List<ChannelData> firFilters = SelectionConverter.ToSelectionList(sourceItem.Session.Items, audioSettings);

            // A null list means there is nothing to export, and no file is created.
            if (firFilters == null)
            {
                return;
            }

            //export one file per channel
            if (selectedType.ChannelsPerFile == 1)
            {
                WritePerChannel(selectedPath, firFilters, selectedType);
                return;
            }

            //export concatenated files
            WriteConcatenated(selectedPath, firFilters, selectedType);
        }

        /// <summary>
        /// write a file of FIR files
        /// </summary>
        /// <param name="path">the path to use for the FIR files</param>
        /// <param name="filters">the FIR files to be exported</param>
        /// <param name="writer">the exporter to use to create the FIR files</param>
        private static void WritePerChannel(string path, List<ChannelData> filters, TransferWriterBase writer)
        {
            // Channels are numbered from 1 in file names and labels, while list indices start at
            // 0.
            for (int cabinetIndex = 1; cabinetIndex <= filters.Count; cabinetIndex++)
            {
                string cabinetIndexStr = cabinetIndex.ToString();
                string filename;

                if (path.Contains("%Channel%"))
                {
                    try
                    {
                        // Replacement is attempted inside try, and on failure the name falls back
                        // to the suffix form; either way the writer's extension is appended.
                        filename = path.Replace("%Channel%", cabinetIndexStr) + "." + writer.Extension;
                    }
                    catch
                    {
                        filename = path + "_" + cabinetIndexStr + "." + writer.Extension;
                    }
                }
                else
                {
                    filename = path + "_" + cabinetIndexStr + "." + writer.Extension;
                }

                writer.Write(filename, filters.GetRange(cabinetIndex - 1, 1), CreateChannelRange(cabinetIndex, cabinetIndex));
            }
        }

        /// <summary>
        /// write a file of FIR files
        /// </summary>
        /// <param name="path">the path to use for the FIR files</param>
        /// <param name="filters">the FIR files to be exported</param>
        /// <param name="writer">the exporter to use to create the FIR files</param>
        private static void WriteConcatenated(string path, List<ChannelData> filters, TransferWriterBase writer)
        {
            // The underscore form is removed first so that no stray underscore remains before the
            // suffix.
            path = path.Replace("_%Channel%", "");
            path = path.Replace("%Channel%", "");

            // Rounds up so the last file takes the leftover channels; for example 10 channels at 4
            // per file gives 3 files covering 1–4, 5–8 and 9–10.
            int numFiles = (int)Math.Ceiling((double)filters.Count / writer.ChannelsPerFile);

            for (int currentFileIndex = 1; currentFileIndex <= numFiles; currentFileIndex++)
            {
                int startChannel = (currentFileIndex - 1) * writer.ChannelsPerFile + 1;
                string startChannelStr = startChannel.ToString();
                // The end is clamped to the channel count so the last, shorter file does not reach
                // past the list.
                int endChannel = Math.Min(currentFileIndex * writer.ChannelsPerFile, filters.Count);
                string endChannelStr = endChannel.ToString();

                // For example "out_file2of3_ch5to8.csv" when Extension is "csv".
                string filename = path + "_file" + currentFileIndex.ToString() + "of" + numFiles.ToString() + "_ch" + startChannelStr + "to" + endChannelStr + "." + writer.Extension;

                writer.Write(filename, filters.GetRange(startChannel - 1, endChannel - startChannel + 1), CreateChannelRange(startChannel, endChannel));
            }
        }

        /// <summary>
        /// Create the channel information for a file
        /// </summary>
        /// <param name="firstChannel">the channel ID for the first channel the file contains</param>
        /// <param name="lastChannel">the channel ID for the last channel the file contains</param>
        /// <returns>the channel information</returns>
        private static ChannelRange CreateChannelRange(int firstChannel, int lastChannel)
        {
            // Builds labels "Channel n" from first to last inclusive; equal bounds give a single
            // label.
            ChannelRange ls = new ChannelRange();

            List<string> speakers = new List<string>();

            for (int speakerIndex = firstChannel; speakerIndex <= lastChannel; speakerIndex++)
            {
                speakers.Add("Channel " + speakerIndex.ToString());
            }

            ls.Labels = speakers;

            return ls;
        }

        private ISoundSourceItem sourceItem;
        private AudioSettings audioSettings;
        private IPermissionCheck permissionCheck;

        private static List<TransferWriterBase> transferWriters;
        private static List<FileWriter> fileWriters;
    }
}
