/*
 * Validates a plugin's proposed element angles against the sound source's table before anything
 * changes. A mismatch shows a critical error dialog and stops. A valid sequence is passed to the
 * worker as scheduled work, which applies the angles to the element layout for this source.
 */
using System;
using System.Collections.Generic;
using BRASATRA.Plugin.LineArrayElements;

namespace Licensing
{
    internal class ElementArrayAdapter : ILineArrayElements
    {
        private readonly IAngleValidator angleValidator;
        private readonly IElementLayout elementLayout;
        private readonly DialogService dialogService;
        private readonly IEditableSoundSource soundSource;
        private readonly Persistence2.IWorker projectServices;

        public ElementArrayAdapter(
            IAngleValidator checker,
            IElementLayout handler,
            DialogService errorReporter,
            IEditableSoundSource soundSource,
            Persistence2.IWorker systemRestorePointManager
        )
        {
            angleValidator = checker;
            elementLayout = handler;
            dialogService = errorReporter;
            this.soundSource = soundSource;
            projectServices = systemRestorePointManager;
        }

        public void SetElements(IEnumerable<IElementWithAngle> elements)
        {
            // The check runs against the source's Table before anything is scheduled, so a
            // rejected sequence never reaches the layout and the source stays as it was.
            if (!angleValidator.IsMatchingSequence(elements, soundSource.Table))
            {
                ShowValidationError();
                return;
            }

            // The lambda captures the same elements sequence that was just validated, together
            // with this adapter's source, and hands both to the layout when the worker runs it.
            projectServices.Schedule(
                () => elementLayout.ApplyElementAngles(
                    elements,
                    soundSource
                )
            );
        }

        private void ShowValidationError()
        {
            MessageDialog dialog = dialogService.CreateMessageBox();
            dialog.Caption = BRASATRA.Focus.Strings.PluginApiConfigurationChangeValidationErrorTitle;
            dialog.Icon = MessageIcon.Critical;
            dialog.Buttons = MessageButtons.Ok;
            // The message is three text resources separated by blank lines: a general intro, the
            // detail for setting elements, and the rejection outro.
            dialog.Text = BRASATRA.Focus.Strings.PluginApiConfigurationChangeValidationErrorIntro + Environment.NewLine + Environment.NewLine +
                     BRASATRA.Focus.Strings.PluginApiConfigurationChangeValidationErrorSetElements + Environment.NewLine + Environment.NewLine +
                     BRASATRA.Focus.Strings.PluginApiConfigurationChangeValidationErrorOutroRejection;
            dialog.Show();
        }
    }
}
