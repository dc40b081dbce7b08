/*
 * Fans Show and Hide out to each wrapped part in enumeration order; the sequence is kept as given
 * and is enumerated again on every call.
 */
using System.Collections.Generic;

namespace Licensing
{
	internal class CompositeRefresher : IRefreshable2
	{
		private IEnumerable<IRefreshable2> parts;

		public CompositeRefresher(IEnumerable<IRefreshable2> refreshables)
		{
			parts = refreshables;
		}

		public void Show()
		{
			foreach (var v in parts) {
				v.Show();
			}
		}

		public void Hide()
		{
			foreach (var v in parts) {
				v.Hide();
			}
		}
	}
}
