/*
 * Binds a renderer view to a boxed handle's content and keeps it in step with the world bounds,
 * the length unit of the device host and the side ruler setting, handing out the view through
 * Fetch. Each change event reruns the matching update. Whenever ruler visibility is applied, the
 * ruler width now shown is copied to the counter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Geometry;
using s4fgi;

namespace Licensing
{
    [Export]
    internal class ViewportRulerBinder : IObjectScope, IDisposable
    {
        private IBoxedHandle handle;
        private readonly RendererView rendererView;
        private readonly IBoundsProvider boundsProvider;
        private readonly ICounter counter;
        private readonly IDeviceSource deviceSource;

        public ViewportRulerBinder(IBoxedHandle handle, RendererView rendererView, IBoundsProvider boundsProvider, ICounter counter, IDeviceSource deviceSource)
        {
            this.counter = counter;
            this.handle = handle;
            this.boundsProvider = boundsProvider;
            this.boundsProvider.Bounds.Changed += UpdateBounds;
            this.rendererView = rendererView;
            this.rendererView.SetView(this.handle.Content);

            this.deviceSource = deviceSource;
            this.deviceSource.Host.Changed += UpdateLength;
            MainForm.Settings2.PropertyChanged += OnSettingsPropertyChanged;

            // The four updates run once here because the subscribed handlers only react to later
            // changes.
            UpdateBounds();
            UpdateRulerVisibility();
            UpdateCount();
            UpdateLength();
        }

        public object Fetch()
        {
            return rendererView.GetView();
        }

        private void UpdateCount()
        {
            counter.Count = this.rendererView.ShownRulerWidth;
        }

        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            UpdateRulerVisibility();
        }

        private void UpdateRulerVisibility()
        {
            // ShownRulerWidth is read after ShowRuler or HideRuler has run, so the counter gets
            // the width for the new state in both branches.
            if (MainForm.Settings2.ShowSideRuler)
            {
                this.rendererView.ShowRuler();
                UpdateCount();
            }
            else
            {
                this.rendererView.HideRuler();
                UpdateCount();
            }
        }

        private void UpdateBounds()
        {
            ViewBounds bounds = this.boundsProvider.Bounds;
            this.rendererView.SetWorldBounds(bounds.Min.X, bounds.Min.Y, bounds.Max.X, bounds.Max.Y);
        }

        private void UpdateLength()
        {
            // One metre in the current length unit.
            double length = this.deviceSource.Host.FromSi("Length", 1.0);

            // The view is given the converted value of one metre, so its ruler scale follows the
            // host's length unit whenever that unit changes.
            this.rendererView.SetUnitPerMetre(length);
        }

        /// <summary>
        /// Unsubscribes from the settings.
        /// </summary>
        public void Dispose()
        {
            MainForm.Settings2.PropertyChanged -= OnSettingsPropertyChanged;
        }
    }
}
