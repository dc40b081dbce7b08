using System.Collections.Generic;
using s4dtg;

namespace Licensing
{
	/// <summary>
	/// Presents the sound source visualization in the top view
	/// </summary>
	internal class TopViewPresenter : IValueLink
	{
		/// <summary>
		/// The visible area of the top view
		/// </summary>
		private readonly IBoundsProvider boundsProvider;

		/// <summary>
		/// All sound sources visualization
		/// </summary>
		private readonly IChartElement soundSourceVisual;

		/// <summary>
		/// The 2D object to draw in
		/// </summary>
		private readonly IGridVisualizerFactory visualizer;

		/// <summary>
		/// Initializes a new instance of the <see cref="TopViewPresenter"/> class.
		/// </summary>
		/// <param name="topViewController">The top view controller</param>
		/// <param name="soundSources">The sound source items of the model</param>
		/// <param name="allSoundSourcesVisuFactory">The all sound sources visualization factory</param>
		/// <param name="topViewVisualizer">The top view canvas control</param>
		/// <param name="projectionPlaneFactory">Provides the projection plane</param>
		public TopViewPresenter(IChannelSource topViewController, IObservableSeries<IPanelModel> soundSources, ISharedScopeBuilder allSoundSourcesVisuFactory, IGridVisualizerFactory topViewVisualizer, IKeyProvider projectionPlaneFactory)
		{
			// The top view uses Bounds, so all its dependencies are checked here before anything
			// is subscribed.
			s4ut.ArgumentGuard.ThrowIfNullNamed(topViewController, nameof(topViewController));
			s4ut.ArgumentGuard.ThrowIfNullNamed(soundSources, nameof(soundSources));
			s4ut.ArgumentGuard.ThrowIfNullNamed(allSoundSourcesVisuFactory, nameof(allSoundSourcesVisuFactory));
			s4ut.ArgumentGuard.ThrowIfNullNamed(topViewVisualizer, nameof(topViewVisualizer));
			s4ut.ArgumentGuard.ThrowIfNullNamed(projectionPlaneFactory, nameof(projectionPlaneFactory));

			boundsProvider = topViewController.Channel;
			// The view follows the bounds provider on every change to the visible area. The
			// handler is never removed.
			boundsProvider.Bounds.Changed += OnBoundsChanged;
			visualizer = topViewVisualizer;
			visualizer.ShowGuides = true;
			visualizer.IsTransparent = true;
			visualizer.Anchor = AlignmentKind.Uniform;

			soundSourceVisual = allSoundSourcesVisuFactory.CreateVisu(soundSources, projectionPlaneFactory.ProjectionPlane);

			// The single sound-source visual is the only element handed to the visualizer.
			visualizer.ReplaceNodes(new List<IChartElement> { soundSourceVisual });
		}

		/// <summary>
		/// Gets the graphics object to modify
		/// </summary>
		public object TopViewState => visualizer.GetViewModel();

		/// <summary>
		/// Gets the visualizer object.
		/// </summary>
		public IGridVisualizerFactory TopView => visualizer;

		/// <summary>
		/// Gets the sound sources visualization
		/// </summary>
		public IChartElement SoundSourceVisual => soundSourceVisual;

		/// <summary>
		/// Updates position and zoom when the visible area changes
		/// </summary>
		private void OnBoundsChanged()
		{
			// Both visible-area values of the bounds are passed to the visualizer on every change,
			// to keep position and zoom in sync.
			visualizer.Grid.Set(boundsProvider.Bounds.Min, boundsProvider.Bounds.Max);
		}
	}
}
