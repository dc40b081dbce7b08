/*
 * Shows the number of project messages at each severity in a summary view and opens a full message
 * dialog on request. Counts are computed once while constructing and again whenever the message
 * source raises Changed. Each ListRequested from the view creates a new controller for the project
 * and shows it as a dialog.
 */
using System.Linq;
using System;
namespace Licensing
{
	internal class ProjectMessageSummary : global::Licensing.IPayloadReader
	{
		private readonly global::s4fgi.IMessageSummaryView view;
		private readonly global::Licensing.ICompletableFactory projectMessagesControllerFactory;
		private readonly global::Licensing.IDocumentState project;
		private readonly global::Licensing.IDisposableSource projectMessages;
		public ProjectMessageSummary(global::s4fgi.IMessageSummaryViewFactory viewFactory, global::Licensing.IBuilderD projectMessagesFactory, global::Licensing.ICompletableFactory projectMessagesControllerFactory, global::Licensing.IDocumentState project)
		{
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(viewFactory, "viewFactory");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(projectMessagesFactory, "projectMessagesFactory");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(projectMessagesControllerFactory, "projectMessagesControllerFactory");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(project, "project");
			this.view = viewFactory.CreateView();
			this.projectMessagesControllerFactory = projectMessagesControllerFactory;
			this.project = project;
			this.projectMessages = projectMessagesFactory.CreateSoundSourceMessages();
			// Fills the view before subscribing, so the view shows counts even if Changed never
			// fires.
			this.UpdateCounts();
			this.view.ListRequested += this.OpenProjectMessages;
			this.projectMessages.Changed += this.UpdateCounts;
		}
		public object ViewContent
		{
			get
			{
				return this.view.View;
			}
		}
		private void OpenProjectMessages()
		{
			// A new controller is created for each request rather than reused.
			this.projectMessagesControllerFactory.Create(this.project).ShowDialog();
		}
		private void UpdateCounts()
		{
			// Items is read once into an array, and all four counts come from that same array.
			global::Licensing.ValidationIssue[] issues = global::System.Linq.Enumerable.ToArray<global::Licensing.ValidationIssue>(this.projectMessages.Items);
			// Only the four severities counted here reach the view. An issue with any other
			// severity is not counted.
			int errorCount = global::System.Linq.Enumerable.Count<global::Licensing.ValidationIssue>(issues, issue => issue.Severity == global::BRASATRA.Focus.DerivedModel.Severity.Error);
			int warningCount = global::System.Linq.Enumerable.Count<global::Licensing.ValidationIssue>(issues, issue => issue.Severity == global::BRASATRA.Focus.DerivedModel.Severity.Warning);
			int infoCount = global::System.Linq.Enumerable.Count<global::Licensing.ValidationIssue>(issues, issue => issue.Severity == global::BRASATRA.Focus.DerivedModel.Severity.Info);
			int successCount = global::System.Linq.Enumerable.Count<global::Licensing.ValidationIssue>(issues, issue => issue.Severity == global::BRASATRA.Focus.DerivedModel.Severity.Success);
			this.view.SetErrorCount(errorCount);
			this.view.SetWarningCount(warningCount);
			this.view.SetInfoCount(infoCount);
			this.view.SetSuccessCount(successCount);
		}
	}
}
