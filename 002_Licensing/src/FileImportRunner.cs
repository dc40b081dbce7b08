/*
 * Imports a list of definition files in a background task while a progress dialog is shown, then
 * reports the outcome in message boxes. Each file is resolved to a definition and sorted into
 * exactly one bucket: incompatible, not licensed, already imported, or applied. A
 * LocalServerException stops the loop and sets a flag, which produces the last message. The
 * background task updates progress and closes the dialog only through guiFramework.Invoke.
 * ImportFiles must be the entry point, because it creates the result lists that the background
 * task fills.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
namespace Licensing
{
	internal class FileImportRunner
	{
		private readonly global::System.Collections.Generic.IEnumerable<string> fileNames;
		private readonly global::Licensing.IKeyLookup fileItemImporterFactory;
		private readonly global::Licensing.IDocumentStore systemDefinitionManager;
		private readonly global::s4fgi.GuiFramework guiFramework;
		private readonly global::Licensing.IEventPair<int> progress;
		private readonly global::Licensing.IEventPairHandler<int> progressController;
		private readonly DialogService messageBoxFactory;
		private readonly global::Licensing.IResettable databaseErrorMessageBoxController;
		private bool databaseErrorOccurred;
		private global::System.Collections.Generic.List<string> alreadyImportedFiles;
		private global::System.Collections.Generic.List<string> incompatibleFiles;
		private global::System.Collections.Generic.List<string> notLicensedFiles;
		public FileImportRunner(global::System.Collections.Generic.IEnumerable<string> fileNames, global::Licensing.IKeyLookup fileItemImporterFactory, global::Licensing.IDocumentStore systemDefinitionManager, global::s4fgi.GuiFramework guiFramework, global::Licensing.IEventPair<int> progress, global::Licensing.IEventPairHandler<int> progressController, DialogService messageBoxFactory, global::Licensing.IResettable databaseErrorMessageBoxController)
		{
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(fileNames, "fileNames");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(fileItemImporterFactory, "fileItemImporterFactory");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(systemDefinitionManager, "systemDefinitionManager");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(guiFramework, "guiFramework");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(progress, "progress");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(progressController, "progressController");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(messageBoxFactory, "messageBoxFactory");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(databaseErrorMessageBoxController, "databaseErrorMessageBoxController");
			this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
			this.fileNames = fileNames;
			this.fileItemImporterFactory = fileItemImporterFactory;
			this.systemDefinitionManager = systemDefinitionManager;
			this.guiFramework = guiFramework;
			this.progress = progress;
			this.progressController = progressController;
			this.messageBoxFactory = messageBoxFactory;
			// The total is fixed here by counting the sequence. ImportInBackground enumerates the
			// sequence again, so the two must yield the same files for the progress to reach its
			// total.
			this.progress.TotalCount = global::System.Linq.Enumerable.Count<string>(this.fileNames);
		}
		public void ImportFiles()
		{
			// These two lists are created before the task starts so the background code can add to
			// them. alreadyImportedFiles is created inside the task itself.
			this.incompatibleFiles = new global::System.Collections.Generic.List<string>();
			this.notLicensedFiles = new global::System.Collections.Generic.List<string>();
			// The task is constructed unstarted, so the caller controls when it starts relative to
			// showing the progress dialog.
			using (global::System.Threading.Tasks.Task importTask = new global::System.Threading.Tasks.Task(this.ImportInBackground))
			{
				importTask.Start();
				// The background task closes this dialog through CloseProgress once its loop ends.
				// Wait then joins the task, so every list is complete before ShowResults reads it.
				this.progressController.ShowProgress();
				importTask.Wait();
			}
			this.ShowResults();
		}
		private void ImportInBackground()
		{
			this.alreadyImportedFiles = new global::System.Collections.Generic.List<string>();
			// Takes a snapshot of the file names so the loop walks a fixed array.
			foreach (string fileName in global::System.Linq.Enumerable.ToArray<string>(this.fileNames))
			{
				try
				{
					global::Licensing.IImageInfo systemDefinition = this.fileItemImporterFactory.Resolve(fileName);
					// The checks run in a fixed order: compatibility flag, then license, then
					// existing import. A file that fails an earlier check is never tested by a
					// later one, and only files passing all three are applied.
					if (!systemDefinition.HasFocusCompatibilityV3)
					{
						this.incompatibleFiles.Add(systemDefinition.BundleId);
					}
					else
					{
						if (!systemDefinition.IsBundleCompatible)
						{
							this.notLicensedFiles.Add(systemDefinition.BundleId);
						}
						else
						{
							// The existence check uses BundleName, while the lists record BundleId
							// for display.
							if (this.IsAlreadyImported(systemDefinition.BundleName))
							{
								this.alreadyImportedFiles.Add(systemDefinition.BundleId);
							}
							else
							{
								systemDefinition.Apply();
							}
						}
					}
				}
				catch (global::s4syno.LocalServerException)
				{
					// A database error ends the whole import. The finally block still counts the
					// current file, but the remaining files are neither processed nor counted.
					this.databaseErrorOccurred = true;
					break;
				}
				catch (global::System.Exception)
				{
					// Any other failure, including one raised while resolving, lists the bare file
					// name, because no BundleId may exist yet.
					this.incompatibleFiles.Add(global::System.IO.Path.GetFileName(fileName));
				}
				finally
				{
					// Runs once for every attempted file, whatever its outcome. The update is
					// marshalled to the GUI thread through Invoke.
					this.guiFramework.Invoke(new global::System.Action(this.IncrementProgress));
				}
			}
			// Also reached after the break above, so the dialog is closed even when a database
			// error stops the loop.
			this.guiFramework.Invoke(new global::System.Action(this.CloseProgress));
		}
		private bool IsAlreadyImported(string bundleName)
		{
			// A file counts as already imported when the document store returns a value for its
			// bundle name.
			return this.systemDefinitionManager.ListDocuments(bundleName).HasValue;
		}
		private void ShowResults()
		{
			// Each bucket produces at most one message box. They appear in this order:
			// incompatible, not licensed, already imported, then the database error.
			this.ShowIncompatibleFilesIfAny();
			this.ShowNotLicensedFilesIfAny();
			this.ShowAlreadyImportedFilesIfAny();
			this.ShowDatabaseErrorIfAny();
		}
		private void ShowDatabaseErrorIfAny()
		{
			if (this.databaseErrorOccurred)
			{
				this.ShowDatabaseError();
			}
		}
		private void ShowAlreadyImportedFilesIfAny()
		{
			if (this.alreadyImportedFiles.Count > 0)
			{
				this.ShowAlreadyImportedMessage();
			}
		}
		private void ShowIncompatibleFilesIfAny()
		{
			if (this.incompatibleFiles.Count > 0)
			{
				this.ShowIncompatibleMessage();
			}
		}
		private void ShowNotLicensedFilesIfAny()
		{
			if (this.notLicensedFiles.Count > 0)
			{
				this.ShowNotLicensedMessage();
			}
		}
		private void ShowNotLicensedMessage()
		{
			// Chooses the plural header when more than one file is listed and the singular header
			// otherwise.
			string header = (this.notLicensedFiles.Count > 1) ? global::BRASATRA.Focus.Strings.ErrorNotLicensedSystemDefinitions : global::BRASATRA.Focus.Strings.ErrorNotLicensedSystemDefinition;
			this.ShowFileListMessage(this.notLicensedFiles, s4gi.MessageIconKind.Critical, header, global::BRASATRA.Focus.Strings.ImportLicenseMissingSolutionText);
		}
		private void ShowIncompatibleMessage()
		{
			string header = (this.incompatibleFiles.Count > 1) ? global::BRASATRA.Focus.Strings.ErrorIncompatibleSystemDefinitions : global::BRASATRA.Focus.Strings.ErrorIncompatibleSystemDefinition;
			this.ShowFileListMessage(this.incompatibleFiles, s4gi.MessageIconKind.Critical, header, global::BRASATRA.Focus.Strings.ImportUpdateAndContactGllSuplier);
		}
		private void ShowDatabaseError()
		{
			this.databaseErrorMessageBoxController.Show();
		}
		private void ShowAlreadyImportedMessage()
		{
			string header = (this.alreadyImportedFiles.Count > 1) ? global::BRASATRA.Focus.Strings.SystemDefinitionsAlreadyImported : global::BRASATRA.Focus.Strings.SystemDefinitionAlreadyImported;
			this.ShowFileListMessage(this.alreadyImportedFiles, s4gi.MessageIconKind.Info, header);
		}
		/// <summary>
		/// Builds the message as the header, then one line per file, then an optional count line,
		/// then a footer after a blank line. Example: for 8 files it shows the first 5 names, a
		/// "..." line, and a NumberOfFilesFormat line formatted with 8. For exactly 6 files all six
		/// names are shown and no count line is added.
		/// </summary>
		private void ShowFileListMessage(global::System.Collections.Generic.IEnumerable<string> files, s4gi.MessageIconKind icon, string header, string footer = "")
		{
			string countText = "";
			string[] lines = global::System.Linq.Enumerable.ToArray(files);
			int fileCount = lines.Length;
			if (fileCount > 6)
			{
				lines = global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Concat(global::System.Linq.Enumerable.Take(lines, 5), new string[]{"..."}));
				countText = global::System.Environment.NewLine + string.Format(global::BRASATRA.Focus.Strings.NumberOfFilesFormat, fileCount);
			}
			// Aggregate uses the header as its seed, so each file name lands on its own line below
			// it.
			string message = global::System.Linq.Enumerable.Aggregate(lines, header, (text, line) => string.Format("{0}{1}{2}", text, global::System.Environment.NewLine, line)) + countText;
			// An empty footer adds nothing. The already-imported message relies on this by passing
			// none.
			if (!string.IsNullOrEmpty(footer))
			{
				message = message + global::System.Environment.NewLine + global::System.Environment.NewLine + footer;
			}
			MessageDialog dialog = this.messageBoxFactory.CreateMessageBox();
			dialog.Icon = icon;
			dialog.Caption = global::BRASATRA.Focus.Strings.TitleFormImportSystemDefinitionsManual;
			dialog.Text = message;
			dialog.Show();
		}
		private void IncrementProgress()
		{
			// Called through Invoke, so the count is raised on the GUI thread. Each call adds one
			// to the completed count.
			this.progress.CompletedCount = this.progress.CompletedCount + 1;
		}
		private void CloseProgress()
		{
			this.progressController.CloseProgress();
		}
	}
}
