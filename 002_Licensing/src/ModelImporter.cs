/*
 * Lets the user pick a loudspeaker configuration file and reads it under the given license. The
 * file is accepted only if its element count lies within that license's box limits for the
 * configuration's frame type. Every rejection shows a critical message box and returns an empty
 * Optional.
 */
using System;
using System.Linq;
using S4.Core;
using BRASATRA.Focus;
using eaba;
using s3;
using FileDialogs;

namespace Licensing
{
	internal class ModelImporter
	{
		private readonly OpenFileFactoryBase fileDialogService;
		private readonly DialogService dialogService;

		public ModelImporter(OpenFileFactoryBase fileDialogService, DialogService dialogService)
		{
			this.fileDialogService = fileDialogService;
			this.dialogService = dialogService;
		}

		internal Optional<Preset> ImportModel(License license)
		{
			IOpenFileDialog dialog = fileDialogService.CreateOpenFileDialog();
			FileType[] filters = new FileType[]
			{
				new FileType(new string[] { "xglc" }, Strings.TextGllConfigurationFiles),
				new FileType(new string[] { "*" }, "")
			};
			dialog.SetFileTypes(filters);
			dialog.SetTitle(Strings.TextLoadLoudspeakerConfiguration);
			// A false result from the dialog returns None without showing any message.
			if (!dialog.Validate())
			{
				return Optional<Preset>.None();
			}
			// Only the first selected file is read.
			string fileName = dialog.FileNames.First();
			ReadResult readResult;
			Preset configuration;
			string frameName;
			try
			{
				BoxConfigurationReader.Read(fileName, license, out configuration, out readResult);
			}
			catch (Exception exception)
			{
				ShowImportError("Import failed: " + exception.Message);
				return Optional<Preset>.None();
			}
			// Read errors arrive either as exceptions or as a Failed status, and both are reported
			// the same way.
			if (readResult.Status == ReadStatus.Failed)
			{
				ShowImportError("Import failed: " + readResult.Message);
				return Optional<Preset>.None();
			}
			frameName = configuration.GetTypeKey();
			// A frame with no max entry gets int.MaxValue and one with no min entry gets 0, so a
			// missing limit never rejects. With a max of 8, ten elements fail here.
			if (GetBoxLimit(license.Limits, frameName, ElementEntry.LimitKind.MaxBoxes, int.MaxValue) < configuration.Elements.Count)
			{
				ShowImportError("Import failed: Limit exceeded (too many boxes for the selected frame).");
				return Optional<Preset>.None();
			}
			if (GetBoxLimit(license.Limits, frameName, ElementEntry.LimitKind.MinBoxes, 0) > configuration.Elements.Count)
			{
				ShowImportError("Import failed: Limit exceeded (too few boxes for the selected frame).");
				return Optional<Preset>.None();
			}
			return Optional<Preset>.Some(configuration);
		}

		private void ShowImportError(string message)
		{
			MessageDialog messageDialog = dialogService.CreateMessageBox();
			messageDialog.Caption = Strings.TextLoadLoudspeakerConfiguration;
			messageDialog.Icon = MessageIcon.Critical;
			messageDialog.Text = message;
			messageDialog.Buttons = MessageButtons.Ok;
			messageDialog.Show();
		}

		private static double GetBoxLimit(ElementEntryList limits, string frameName, ElementEntry.LimitKind limitKind, int defaultValue)
		{
			// IndexOf returns -1 when the license has no entry for this frame and kind.
			int index = limits.IndexOf(frameName, limitKind);
			if (index == -1)
			{
				return defaultValue;
			}
			return limits[index].Value;
		}
	}
}
