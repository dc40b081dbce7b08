/*
 * Keeps its own copy of a source's bounds: Hide attaches it so the copy follows the source, and
 * Show detaches it so the copy stays frozen.
 */
namespace Licensing
{
	internal class ViewBoundsMirror : IBoundsSource, IRefreshable2
	{
		private readonly IBoundsSource source;
		private readonly Paths.ViewBounds bounds;
		private bool detached = true;

		// Constructor
		public ViewBoundsMirror(IBoundsSource boundsSource)
		{
			source = boundsSource;
			bounds = new Paths.ViewBounds (source.Bounds);

			Hide();
		}

		// Properties
		public Paths.AnchorFrame Bounds
		{
			get
			{
				return bounds;
			}
		}

		public void Show()
		{
			source.Bounds.Changed -= CopyBounds;
			detached = true;
		}

		public void Hide()
		{
			// The flag prevents duplicate handlers when Hide is called repeatedly; the
			// constructor's call attaches because detached starts true.
			if (detached) {
				source.Bounds.Changed += CopyBounds;
				CopyBounds();

				detached = false;
			}
		}

		// More methods
		private void CopyBounds()
		{
			bounds.Set(source.Bounds.Min, source.Bounds.Max);
		}
	}
}
