/*
 * Connects a progress count model to a progress view. The view's total is copied from the model at
 * construction and again in ShowProgress, so a total set after this presenter is built is still
 * shown. Every ProgressChanged value is pushed to the view's CompletedCount.
 */
namespace Licensing
{
	internal class ProgressDialogPresenter : global::Licensing.IEventPairHandler<int>
	{
		private readonly global::s4fgi.IProgressView progressDialog;
		private readonly global::Licensing.IEventPair<int> progress;
		public ProgressDialogPresenter(global::s4fgi.IProgressView progressDialog, global::Licensing.IEventPair<int> progress)
		{
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(progressDialog, "progressDialog");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(progress, "progress");
			this.progress = progress;
			this.progressDialog = progressDialog;
			this.progressDialog.TotalCount = this.progress.TotalCount;
			this.progress.ProgressChanged += this.OnProgressChanged;
		}
		public void ShowProgress()
		{
			this.progressDialog.TotalCount = this.progress.TotalCount;
			this.progressDialog.ShowProgress();
		}
		public void CloseProgress()
		{
			this.progressDialog.CloseProgress();
		}
		private void OnProgressChanged(int completedCount)
		{
			this.progressDialog.CompletedCount = completedCount;
		}
	}
}
