/*
 * Removes the selected query results through the local server after the user confirms an OK/Cancel
 * warning that lists them. SendItems copies the selection to an array once, so the confirmation
 * text and the removal loop see the same items.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FileDialogs;
using s4sy;
using Strings = BRASATRA.Focus.Strings;

namespace Licensing
{
    [Export]
    internal class ItemTransmitter
        :
            ISelectionSink
    {
        private readonly ILocalServer localServer;
        private readonly DialogService dialogService;
        private readonly ICommandObjectFactory commandFactory;
        private readonly IResettable resettable;

        public ItemTransmitter(ILocalServer localServer, ICommandObjectFactory commandFactory, IResettable resettable, DialogService dialogService)
        {
            this.localServer = localServer;
            this.commandFactory = commandFactory;
            this.resettable = resettable;
            this.dialogService = dialogService;
        }

        public void SendItems(System.Collections.Generic.IEnumerable<IQueryResult> items)
        {
            IQueryResult[] selected = items.ToArray();
            // Any answer other than OK leaves all items in place.
            if (Confirm(selected) != MessageResult.Ok)
            {
                return;
            }
            Remove(selected);
        }

        private void Remove(System.Collections.Generic.IEnumerable<IQueryResult> items)
        {
            try
            {
                // Items are removed one at a time. A LocalServerException ends the loop, so items
                // after the failing one stay, and resettable.Show is called instead of a message
                // box.
                foreach (IQueryResult item in items)
                {
                    localServer.Execute(commandFactory.CreateRemoveCommand(), item);
                }
            }
            catch (s4syno.LocalServerException)
            {
                resettable.Show();
            }
        }

        private MessageResult Confirm(IQueryResult[] items)
        {
            return CreateConfirmation(items).Show();
        }

        private MessageBoxDialogBase CreateConfirmation(IQueryResult[] items)
        {
            MessageBoxDialogBase dialog = dialogService.CreateMessageBox();
            dialog.Caption = Strings.RemoveSystemDefinitionsMessageBoxCaption;
            dialog.Buttons = MessageButtonsKind.OkCancel;
            dialog.Icon = MessageIconKind.Warning;
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            // The count line covers all items while at most five are named. For seven items the
            // text says 7, lists the first five as creator and name, and ends with an ellipsis
            // line.
            text.AppendLine(string.Format(Strings.RemoveSystemDefinitionsMessageBoxText, items.Count()));
            text.AppendLine("");
            bool hasMore = items.Count() > 5;
            for (int index = 0; index < System.Math.Min(5, items.Count()); index++)
            {
                text.AppendLine(items[index].Creator + " " + items[index].Name);
            }
            if (hasMore)
            {
                text.AppendLine("...");
            }
            dialog.Text = text.ToString();
            return dialog;
        }
    }
}
