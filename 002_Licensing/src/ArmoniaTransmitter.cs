/*
 * Sends the FIR data of one sound source to an Armonia driver after the user confirms the
 * generation settings in an editor. TransmitFir first consults the permission check and stops
 * silently if it refuses. Transmit then resolves a driver name from the item and lets EditSettings
 * run the editor. It fills the remaining settings from the driver, converts the session items and
 * hands them to the driver. Every outcome, success or failure, ends in one message box built by
 * ShowMessage.
 */
using System;
using System.Collections.Generic;
using s4fgi;
using FileDialogs;
using Signals;
using Geometry;
using Strings = BRASATRA.Focus.Strings;

namespace Licensing
{
    [System.ComponentModel.Composition.Export]
    internal class ArmoniaTransmitter
        :
            IItemSink
    {
        private readonly IFirGenerationSettingsEditorFactory editorFactory;
        private readonly ArmoniaDriver driver;
        private readonly DialogService dialogService;
        private readonly IPermissionCheck licenseChecker;

        public ArmoniaTransmitter(IFirGenerationSettingsEditorFactory editorFactory, ArmoniaDriver driver, DialogService dialogService, IPermissionCheck licenseChecker)
        {
            ArgumentGuard.ThrowIfNullNamed(editorFactory, "firGenerationSettingsEditorReducedFactory");
            ArgumentGuard.ThrowIfNullNamed(driver, "driver");
            ArgumentGuard.ThrowIfNullNamed(dialogService, "messageBoxFactory");
            ArgumentGuard.ThrowIfNullNamed(licenseChecker, "firMakerLicenseChecker");
            this.editorFactory = editorFactory;
            this.driver = driver;
            this.dialogService = dialogService;
            this.licenseChecker = licenseChecker;
        }

        public void TransmitFir(ISoundSourceItem item)
        {
            // A refused check gives the user no message, and nothing else runs.
            if (!licenseChecker.CanDelete(item))
            {
                return;
            }
            Transmit(item);
        }

        private void Transmit(ISoundSourceItem item)
        {
            try
            {
                // This runs before the editor, so an unsupported item type fails through the
                // general catch below without the editor ever opening.
                string driverName = GetDriverName(item);
                AudioSettings settings = new AudioSettings();
                // The factor is computed over all items of the item's session. It is passed to the
                // editor and reused for Release below.
                double factor = Normalizer.GetNormalizationFactor(item.Session.Items);
                // A cancelled editor returns quietly, with no message.
                if (!EditSettings(settings, factor))
                {
                    return;
                }
                // Release takes the normalization factor only when the editor left Loop set,
                // otherwise 1; a factor of 0.5 with Loop on gives Release 0.5.
                settings.Release = settings.Loop ? factor : 1;
                SampleRate shape = driver.GetShape(driverName);
                settings.Shape = shape;
                // Steps depend on the shape just read, so GetShape has to come first.
                settings.Steps = driver.GetSteps(driverName, shape);
                List<ChannelData> firs = SelectionConverter.ToSelectionList(item.Session.Items, settings);
                // A null list is turned into an Exception with no text of its own, so the failure
                // box shows the default Exception message.
                if (firs == null)
                {
                    throw new Exception();
                }
                driver.Transmit(firs, item.Session.Settings.Snapshot(), driverName, item.Label);
                ShowMessage(Strings.FirFilterToArmoniaTransmitterTransferSuccessful, MessageIconKind.Info);
            }
            catch (System.ServiceModel.EndpointNotFoundException)
            {
                // The missing-endpoint case gets its own text, and this catch has to stay above
                // the general one, which would otherwise take it.
                ShowMessage(Strings.FirFilterToArmoniaTransmitterArmoniaWcfNotAvailable, MessageIconKind.Critical);
            }
            catch (System.Exception ex)
            {
                ShowMessage(string.Format(Strings.FirFilterToArmoniaTransmitterTransferFailedWithError, ex.Message), MessageIconKind.Critical);
            }
        }

        private void ShowMessage(string text, MessageIconKind icon)
        {
            MessageBoxDialogBase dialog = dialogService.CreateMessageBox();
            dialog.Text = text;
            dialog.Icon = icon;
            dialog.Show();
        }

        private static string GetDriverName(ISoundSourceItem item)
        {
            // Adapters take the name from the second element of their project definition, editable
            // sources from the first. An item that is both is treated as an adapter because this
            // test comes first. Any other type throws, which Transmit reports as a failed
            // transfer.
            if (item is ExternalSourceAdapter)
            {
                return ((ExternalSourceAdapter)item).Project.Definition.Elements[1].Definition.Name;
            }
            if (item is IEditableSoundSource)
            {
                return ((IEditableSoundSource)item).SourceModel.Definition.Elements[0].Definition.Name;
            }
            throw new System.InvalidOperationException("The selected system can not be used to transmit FIRs to Armonia.");
        }

        private bool EditSettings(AudioSettings settings, double factor)
        {
            SteeringModel steeringModel = (SteeringModel)ServiceLocator.GetContainer().Resolve(typeof(SteeringModel));
            ChartModel chartModel = (ChartModel)ServiceLocator.GetContainer().Resolve(typeof(ChartModel));
            SyncedValueBinder valueBinder = new SyncedValueBinder(steeringModel, settings);
            SyncedItemBinder itemBinder = new SyncedItemBinder(chartModel, settings);
            // A factor within 1E-08 of 1 is passed on as not normalized, so tiny rounding
            // differences do not count.
            bool isNormalized = Math.Abs(factor - 1) > 1E-08;
            StateBinder stateBinder = new StateBinder(editorFactory, valueBinder, itemBinder, settings, isNormalized);
            // Reset drives the editor. Only a final Forward state counts as confirmation; any
            // other state leaves the settings unused.
            stateBinder.Reset();
            return stateBinder.State == StateBinder.ActionState.Forward;
        }
    }
}
