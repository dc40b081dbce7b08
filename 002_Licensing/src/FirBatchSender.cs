/*
 * Sends FIR settings for a set of sound sources to a DSP driver service found on the local
 * machine. SendFirs checks, in order, for empty input, no licensed items, partly licensed items
 * and duplicate labels. It stops with an error box at each of these except the partial case, which
 * only warns. Send then shows the settings editor once for the whole batch and derives Release
 * from a normalization factor over all sessions. It transmits through a client that CreateDriver
 * builds from a registry path and server discovery.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Win32;
using BRASATRA.VirtualDSP.ServerDiscovery;
using s4fgi;
using FileDialogs;
using Geometry;
using Strings = BRASATRA.Focus.Strings;

namespace Licensing
{
    [Export]
    internal class FirBatchSender
        :
            IItemCollectionSink
    {
        private readonly IFirGenerationSettingsEditorFactory editorFactory;
        private readonly DialogService dialogService;
        private readonly IPermissionCheck licenseChecker;

        public FirBatchSender(IFirGenerationSettingsEditorFactory editorFactory, DialogService dialogService, IPermissionCheck licenseChecker)
        {
            ArgumentGuard.ThrowIfNullNamed(editorFactory, "firGenerationSettingsEditorReducedFactory");
            ArgumentGuard.ThrowIfNullNamed(dialogService, "messageBoxFactory");
            ArgumentGuard.ThrowIfNullNamed(licenseChecker, "firMakerLicenseChecker");
            this.editorFactory = editorFactory;
            this.dialogService = dialogService;
            this.licenseChecker = licenseChecker;
        }

        public void SendFirs(ICollection<ISoundSourceItem> items)
        {
            if (items.Count == 0)
            {
                ShowMessage(Strings.DspCommHeading, Strings.DspCommError + " " + Strings.DspCommNoSoundSources, MessageIconKind.Critical);
                return;
            }
            // The licensed items are materialized once, so the count comparison and the duplicate
            // check below do not rerun the permission check.
            var licensed = FilterLicensed(items).ToArray();
            if (!licensed.Any())
            {
                ShowMessage(Strings.DspCommHeading, Strings.DspCommError + " " + Strings.DspCommNoLicensedSources, MessageIconKind.Critical);
                return;
            }
            // Unlicensed items are dropped rather than fatal: the user is warned and the rest are
            // still sent.
            if (licensed.Count() < items.Count)
            {
                ShowMessage(Strings.DspCommHeading, Strings.DspCommWarningNotAllSourcesLicensed, MessageIconKind.Warning);
            }
            // Labels are compared exactly, case included, since GroupBy uses default string
            // equality; for labels A, B, A only the group A has more than one member.
            var duplicates = licensed.Select((item) => item.Label)
                    .GroupBy((label) => label)
                    .Where((group) => group.Count() > 1);
            if (duplicates.Any())
            {
                // Aggregate has no seed, which works because Any above proved at least one group
                // exists; labels A, A, C, C, C yield the lines "  A (2)" and "  C (3)".
                var duplicateList = duplicates.Select((group) => $"  {group.Key} ({group.Count()})").Aggregate((first, second) => first + Environment.NewLine + second);
                string message = Strings.DspCommDuplicateLabel
                            + Environment.NewLine
                            + Environment.NewLine
                            + duplicateList
                            + Environment.NewLine
                            + Environment.NewLine
                            + Strings.DspCommFixDuplicateLabel;
                ShowMessage(Strings.DspCommHeading, message, MessageIconKind.Critical);
                return;
            }
            Send(licensed);
        }

        private void ShowMessage(string caption, string text, MessageIconKind icon)
        {
            MessageBoxDialogBase dialog = dialogService.CreateMessageBox();
            dialog.Caption = caption;
            dialog.Text = text;
            dialog.Icon = icon;
            dialog.Show();
        }

        private void Send(ISoundSourceItem[] items)
        {
            try
            {
                AudioSettings settings = new AudioSettings();
                SteeringModel steeringModel = (SteeringModel)ServiceLocator.GetContainer().Resolve(typeof(SteeringModel));
                ChartModel chartModel = (ChartModel)ServiceLocator.GetContainer().Resolve(typeof(ChartModel));
                SyncedValueBinder valueBinder = new SyncedValueBinder(steeringModel, settings);
                SyncedItemBinder itemBinder = new SyncedItemBinder(chartModel, settings);
                // The factor spans every session item of every licensed source, so one
                // normalization applies to the whole batch.
                double factor = Normalizer.GetNormalizationFactor(items.SelectMany((item) => item.Session.Items));
                bool isNormalized = Math.Abs(factor - 1) > 1E-08;
                StateBinder stateBinder = new StateBinder(editorFactory, valueBinder, itemBinder, settings, isNormalized);
                stateBinder.Reset();
                // Any state other than Forward means the editor was not confirmed, and the method
                // leaves without a message.
                if (stateBinder.State != StateBinder.ActionState.Forward)
                {
                    return;
                }
                // Release is the factor when Loop is on and 1 otherwise.
                settings.Release = settings.Loop ? factor : 1;
                CreateDriver().Transmit(items, settings);
                ShowMessage(Strings.DspCommHeading, Strings.DspCommSuccess, MessageIconKind.Info);
            }
            catch (s4vd.ServerConnectionException)
            {
                // Connection failures get a fixed text. Every other exception, including the
                // registry and discovery errors thrown by CreateDriver, shows its own message.
                ShowMessage(Strings.DspCommHeading, Strings.DspCommError + " " + Strings.DspCommConnectionFailed, MessageIconKind.Critical);
            }
            catch (Exception ex)
            {
                ShowMessage(Strings.DspCommHeading, Strings.DspCommError + " " + ex.Message, MessageIconKind.Critical);
            }
        }

        private static DriverClient CreateDriver()
        {
            // Convert.ToString turns the null returned for a missing key into an empty string, so
            // an absent key and an absent value both end in the ArgumentException below.
            string driversPath = Convert.ToString(Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BELREREX\\DSP Communication Service", "Thrift Drivers Path", string.Empty));
            if (driversPath == string.Empty)
            {
                throw new ArgumentException(Strings.DspCommRegKeyMissing);
            }
            // Only the first discovered application is used. The client connects to it on
            // localhost at its reported port with the binary Thrift protocol.
            DriverApplication server = new DspConfiguration.DriverDiscovery(driversPath, null).Applications.FirstOrDefault();
            if (server == null)
            {
                throw new InvalidOperationException(Strings.DspCommNoServer + Environment.NewLine + Environment.NewLine + Strings.DspCommNoServerSolution);
            }
            return new DriverClient(new s4vgt.ArmoniaThriftClient(new s4vgt.ArmoniaClientSettings { Host = "localhost", Port = server.Port, Protocol = s4vgt.ThriftProtocol.Binary }));
        }

        private IEnumerable<ISoundSourceItem> FilterLicensed(IEnumerable<ISoundSourceItem> items)
        {
            // Keeps, lazily, only the items the permission check accepts; SendFirs materializes
            // the result.
            return items.Where(licenseChecker.CanDelete);
        }
    }
}
