/*
 * Turns an observable series of sound sources into one chart element: a VisuCollection whose
 * per-source visuals come from a SubVisuCompositeFactory over all injected factories and the given
 * projection plane.
 */
namespace Licensing
{
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using s4dr;
	using s4dtg;
	using global::Geometry;

	/// <summary>
    /// 	Factory for <see cref="VisuCollection{T}"/>
    /// </summary>
	[Export]
	internal class SoundSourceVisuProvider : ISharedScopeBuilder
	{
        #region Dependencies

        private readonly IEnumerable<ISharedScopeFactory> subVisuFactories;

        #endregion


        #region Ctor(s) & Dtor

        public SoundSourceVisuProvider(IEnumerable<ISharedScopeFactory> subVisuFactories)
		{
			ArgumentGuard.ThrowIfNullNamed(subVisuFactories, nameof(subVisuFactories));

			this.subVisuFactories = subVisuFactories;
		}
		#endregion
		public IChartElement CreateVisu(IObservableSeries<IPanelModel> soundSources, IPositionable projectionPlane)
		{
			// A new composite factory is made on each call, so separate collections can use
			// different projection planes.
			return new VisuCollection<IPanelModel>(soundSources, new SubVisuCompositeFactory(projectionPlane, this.subVisuFactories));
		}
    }
}
