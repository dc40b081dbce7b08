/*
 * Shows a filter panel for whichever sound source the scene has selected, and can render a
 * source's filter panel into a bitmap. OwnerChanged drives it: when the selection differs from the
 * tracked source, it moves the Changed3 subscription to the new source. It then either marks the
 * view empty and disposes the panel, or builds a new panel that inherits the old panel's context
 * and places it in the view. A Changed3 notice of type SourceCopied rebuilds the panel in the same
 * way. Detach removes only the scene subscription.
 */
using System.Drawing;
using BRASATRA.Focus.Model;
using Equalizer.Model;

namespace Licensing
{
	internal class PreviewController
	{
		private readonly SoundScene scene;

		private readonly s4fgi.ISelectedSourceFilterView view;

		private ISoundSourceItem selectedSource;

		private s4gveq.FilterPanel filterPanel;

		private s4gvm.FilterBank pathSource = new s4gvm.FilterBank(new s4si.FilterBankProcessor());

		public PreviewController(SoundScene scene)
		{
			this.scene = scene;
			// The view comes from the service container rather than from a constructor argument.
			view = (s4fgi.ISelectedSourceFilterView)ServiceLocator.GetContainer().Resolve(typeof(s4fgi.ISelectedSourceFilterView));

            scene.OwnerChanged += OnOwnerChanged;
		}

		public object ReadState()
		{
			return this.view.GetView();
		}

		public void Detach()
		{
			scene.OwnerChanged -= OnOwnerChanged;
		}

		internal Bitmap RenderPreview(int index, int width, int height)
		{
			// index must be valid for SoundSourceItems; this panel starts with a null context and
			// is separate from the displayed one.
			var panel = new s4gveq.FilterPanel(scene.SoundSourceItems[index].Session.Timeline, 
			                               ServiceLocator.GetUnitSettings(), 
			                               ServiceLocator.GetCurrent(), 
			                               ThemeManager.CurrentTheme, 
										   new s4gveq.FilterDefaults(),
										   null,
										   false);
			var bitmap = new Bitmap(width, height);
			var graphics = Graphics.FromImage(bitmap);
			graphics.Clear(Color.FromArgb(255, 255, 255));

			// Drawing uses a separate ThemeManager that holds only the first theme, rather than
			// the shared current theme.
			var themeSource = new ThemeManager();
			themeSource.AddTheme(ThemeManager.GetFirstTheme());

			var enumerator = themeSource.GetThemeNames()
			                   .GetEnumerator();
			// Only the first name the list yields is used for activation.
			enumerator.MoveNext();

			var themeName = enumerator.Current;
			themeSource.ActivateTheme(themeName);
			panel.Draw(graphics, width, height, themeSource);

			// The caller receives the bitmap and owns it.
			return bitmap;
		}

		private void OnProjectChanged(object sender, ProjectChangeNotice notice)
		{
			if (notice.ChangeType == Option.SourceCopied)
			{
				// The old panel's context is taken before it is disposed, so the rebuilt panel can
				// start from it; it stays null when there is no panel yet.
				s4gvm.FilterContext context = null;

				if (filterPanel != null)
				{
					context = filterPanel.attd;

					filterPanel.Dispose();
				}

				filterPanel = new s4gveq.FilterPanel(selectedSource.Session.Timeline, ServiceLocator.GetUnitSettings(), ServiceLocator.GetCurrent(), ThemeManager.CurrentTheme, new s4gveq.FilterDefaults(), context, false);

				view.SetContent(filterPanel.tlxw());
			}
		}

		private void OnOwnerChanged(object sender, System.EventArgs e)
		{
			// An unchanged selection leaves the subscription and the panel as they are.
			if (selectedSource == scene.SelectedSoundSource)
			{
				return;
			}

			if (selectedSource != null)
			{
				// The old source is unsubscribed before the field is replaced, so only the
				// selected source raises OnProjectChanged.
				selectedSource.Changed3 -= OnProjectChanged;
			}

			selectedSource = scene.SelectedSoundSource;

			if (selectedSource != null)
			{
				selectedSource.Changed3 += OnProjectChanged;
			}

			if (selectedSource == null)
			{
				view.IsEmpty = true;

				if (filterPanel != null)
				{
					filterPanel.Dispose();
					filterPanel = null;
				}
			}
			else
			{
				view.IsEmpty = false;

				s4gvm.FilterContext context = null;

				if (filterPanel != null)
				{
					context = filterPanel.attd;

					filterPanel.Dispose();
				}

				filterPanel = new s4gveq.FilterPanel(selectedSource.Session.Timeline, ServiceLocator.GetUnitSettings(), ServiceLocator.GetCurrent(), ThemeManager.CurrentTheme, new s4gveq.FilterDefaults(), context, false);

				view.SetContent(filterPanel.tlxw());
			}
		}
	}
}
