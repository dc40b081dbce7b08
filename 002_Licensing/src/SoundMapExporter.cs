/*
 * Exports the network's transfer functions as a GLL configuration file. ComputeSpectra feeds a
 * flat unit excitation through the network, waits for the renderer and binds the results to the
 * pipeline. If the pipeline then validates, a warning is shown, and the export continues either
 * way. Each spectrum becomes one filter entry: a plain gain when it is flat, a curve otherwise.
 * The document is then written to a path chosen in a save dialog.
 */
using eaba;
using FileDialogs;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Licensing
{
    internal partial class SoundMapExporter
    {
        /// <summary>
        /// Bound, in dB for magnitudes and in radians for wrapped phases, within which a spectrum
        /// counts as flat.
        /// </summary>
        private const double Tolerance = 1E-05;

        private readonly s3.SampledScale bandResolution;

        private readonly GlobalNetwork network;

        private readonly string configName;

        private readonly ISoundProject project;

        private readonly License license;

        private readonly EventRunner.Optional<Preset> licenseOption;

        private readonly IPipeline pipeline;

        private readonly FileDialogFactory fileDialogFactory;

        private readonly DialogService dialogService;

        internal SoundMapExporter(GlobalNetwork network, ISoundProject project, License license, EventRunner.Optional<Preset> licenseOption, s3.SampledScale bandResolution, string configName, IPipeline pipeline, FileDialogFactory fileDialogFactory, DialogService dialogService)
        {
            this.dialogService = dialogService;
            this.fileDialogFactory = fileDialogFactory;
            this.pipeline = pipeline;
            this.project = project;
            this.license = license;
            this.licenseOption = licenseOption;
            this.network = network;
            this.bandResolution = bandResolution;
            this.configName = configName;
        }

        /// <summary>
        /// Spectra are computed and bound to the pipeline before Validate is called, and the
        /// warning does not stop the export.
        /// </summary>
        internal void Export()
        {
            List<s4si.TransferFunction> spectra = ComputeSpectra();
            if (pipeline.Validate())
            {
                ShowGainWarning();
            }
            byte[] data = CreateXglcData(spectra);
            SaveToFile(data, configName);
        }

        private void SaveToFile(byte[] data, string fileName)
        {
            ISaveFileDialog dialog = fileDialogFactory.CreateSaveFileDialog();
            FileType[] fileTypes = new FileType[2]
            {
                new FileType(new string[1] { "xglc" }, BRASATRA.Focus.Strings.TextGllConfigurationFiles),
                new FileType(new string[1] { "*" }, "")
            };
            dialog.SetFileTypes(fileTypes);
            dialog.SelectFileType(fileTypes.First());
            dialog.SetAddExtension(false);
            dialog.SetTitle(BRASATRA.Focus.Strings.TextSaveXglcConfigTo);
            // Every non-word character except the hyphen is removed. Example: "Main Hall.v2"
            // becomes "MainHallv2.xglc".
            string text = Regex.Replace(fileName, "[^\\w-]", "");
            dialog.SetFileName(text + ".xglc");
            // A false result ends the export without writing a file.
            if (!dialog.Validate())
            {
                return;
            }
            // FileMode.Create replaces an existing file of that name.
            using (FileStream fileStream = new FileStream(dialog.SelectedFileName, FileMode.Create))
            {
                fileStream.Write(data, 0, data.Length);
                fileStream.Flush();
                fileStream.Close();
            }
        }

        /// <summary>
        /// The GLL configuration file: the system's name, the box configuration when one was
        /// imported, and one filter a spectrum (its binary filter data in base64), in the
        /// "Key=Value" layout that the configuration import reads.
        /// </summary>
        private byte[] CreateXglcData(List<s4si.TransferFunction> spectra)
        {
            S3.SystemDocument document = new S3.SystemDocument();
            document.Add("System", license.Name);
            if (licenseOption.HasValue)
            {
                // The preset writes its own entries into the same document.
                licenseOption.Value.Write(document);
            }
            foreach (s4si.TransferFunction spectrum in spectra)
            {
                // A fresh writer per spectrum keeps each entry's bytes to that one filter.
                s3.BufferWriter writer = new s3.BufferWriter();
                ToFilterData(spectrum).Write(writer);
                document.Add("Filter", System.Convert.ToBase64String(writer.ToBytes()));
            }
            return document.ToArray();
        }

        private List<s4si.TransferFunction> ComputeSpectra()
        {
            // One channel over the band frequencies; setting every value to 1 + 0i makes each
            // output the response to a unit input.
            s4sin.SignalBuffer excitation = new s4sin.SignalBuffer(1, true, s3.BandSpacing.ToFrequencyArray(bandResolution));
            int count = excitation.Values[0].Length;
            for (int i = 0; i < count; i++)
            {
                excitation.Values[0][i] = new System.Numerics.Complex(1.0, 0.0);
            }
            NetworkBinding chain = new NetworkBinding(network, excitation);
            SourceRenderer calculation = new SourceRenderer(project, chain.EffectiveSettings);
            // Polls every millisecond, with no time limit, until the canvas reports Ready.
            while (calculation.Canvas.Status != Agents.ObjectState.Ready)
            {
                Thread.Sleep(1);
            }
            // Each output signal is turned into a TransferFunction built from its values in order
            // and keeping its Context.
            IList<s4si.TransferFunction> results = calculation.Canvas.Values.Select(signal => new s4si.TransferFunction(signal.Context, Enumerable.Range(0, signal.Length).Select(i => signal[i]))).ToList();
            // Results are bound before the calculation stops; the returned list copies the
            // references first.
            pipeline.Bind(results);
            // The renderer is hidden before the chain is detached.
            calculation.Hide();
            chain.Detach();
            return new List<s4si.TransferFunction>(results);
        }

        /// <summary>
        /// Builds a disabled channel holding a plain Gain when the spectrum is flat, otherwise one
        /// response curve. Example: |H| = 0.5 at every point with phase 0 is flat and gives Gain
        /// −6.02 dB.
        /// </summary>
        private static s3.MixerChannel ToFilterData(s4si.TransferFunction spectrum)
        {
            s3.MixerChannel filter = new s3.MixerChannel();
            int count = spectrum.Length;
            filter.IsEnabled = false;
            double[] magnitudes = new double[count];
            double[] phases = new double[count];
            bool isFlat = true;
            for (int i = 0; i < count; i++)
            {
                magnitudes[i] = 20.0 * System.Math.Log10(spectrum[i].Magnitude);
                phases[i] = spectrum[i].Phase;
                // Flat means every wrapped phase lies within Tolerance of 0 and every magnitude
                // within Tolerance of the first; a phase of 2π wraps to 0 and still counts as
                // flat.
                if (System.Math.Abs(WrapPhase(phases[i])) > Tolerance || (i > 0 && System.Math.Abs(magnitudes[i] - magnitudes[0]) > Tolerance))
                {
                    isFlat = false;
                }
            }
            if (isFlat)
            {
                filter.Gain = magnitudes[0];
            }
            else
            {
                // The curve is assigned on the scale from LogScaleFactory.Create(0), with
                // magnitudes in dB and phases taken index by index.
                s3.SampledScale resolution = s3.LogScaleFactory.Create(0);
                s3.ResponseGenerator filterCurve = new s3.ResponseGenerator();
                filterCurve.Curve.AssignCartesian(resolution, magnitudes, phases, 0.0);
                filter.Filters.Add(filterCurve);
            }
            return filter;
        }

        /// <summary>
        /// Brings a phase into [−π, π] by whole turns of 2π. Example: 4 rad becomes about −2.28,
        /// while exactly π or −π is kept.
        /// </summary>
        private static double WrapPhase(double phase)
        {
            while (phase > System.Math.PI)
            {
                phase -= System.Math.PI * 2.0;
            }
            while (phase < 0.0 - System.Math.PI)
            {
                phase += System.Math.PI * 2.0;
            }
            return phase;
        }

        /// <summary>
        /// Shows a warning with only an OK button; Export goes on to save the file after this
        /// returns.
        /// </summary>
        private void ShowGainWarning()
        {
            MessageDialog dialog = dialogService.CreateMessageBox();
            dialog.Caption = BRASATRA.Focus.Strings.TextWarning;
            dialog.Icon = MessageIcon.Warning;
            dialog.Text = BRASATRA.Focus.Strings.TextXglcExportWithGainsGreaterZeroWarning;
            dialog.Buttons = MessageButtons.Ok;
            dialog.Show();
        }
    }
}
