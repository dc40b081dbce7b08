/*
 * Computes the maximum visible side-view rectangle by widening the projection's Position in one
 * direction until its width-to-height ratio equals the screen ratio. It refits whenever the
 * projection's Position changes or the screen width changes, and writes into the one ViewBounds
 * instance that FittedBounds exposes.
 */
using System;
using System.ComponentModel.Composition;

namespace Licensing
{
	/// <summary>
	/// The maximum projection in the vertical plane.
	/// </summary>
	[Export]
	internal class SideViewFitter : IHandleSource
	{
		private IScope2 projection;
		private readonly IScaleNotifier screenRatio;
		private readonly Paths.ViewBounds fittedBounds = new Paths.ViewBounds (new EventRunner.Point2D(0, 0), new EventRunner.Point2D(1, 1));

		// Constructor
		public SideViewFitter(IScope2 sideViewProjection, IScaleNotifier actualScreenRatio)
		{
			if (sideViewProjection == null)
				throw new ArgumentNullException("Parameter sideViewProjection must not be null.");
			if (actualScreenRatio == null)
				throw new ArgumentNullException("Parameter actualScreenRatio must not be null.");
			projection = sideViewProjection;
			projection.Position.Changed += OnProjectionChanged;
			screenRatio = actualScreenRatio;
			screenRatio.WidthChanged += OnScreenRatioChanged;

			Fit ();
		}         

		// Properties
		public Paths.AnchorFrame FittedBounds
		{
			get
			{
				return fittedBounds;
			}
		}

		// More methods
		private void Fit()
		{
			//	Maintain width/height proportions of my crop area, while sizing it to completely include required space.
			double my_width_meters 	= projection.Position.Max.X 	-projection.Position.Min.X;
			double your_height_meters 	= projection.Position.Max.Y 	-projection.Position.Min.Y;
			// Too wide: the width is kept and the top is raised from Min.Y; Position (0,0)-(20,5)
			// with ratio 2 gives (0,0)-(20,10).
			if(my_width_meters			/your_height_meters > screenRatio.Scale)
			{
				double my_height_meters 	= my_width_meters 		/screenRatio.Scale;
				double my_y 			= projection.Position.Min.Y	+my_height_meters;
				fittedBounds.Set(projection.Position.Min, new EventRunner.Point2D(projection.Position.Max.X,	my_y));
			}
			else
			{
				// Too tall: the height is kept and the width grows symmetrically about the center;
				// Position (0,0)-(4,5) with ratio 2 gives (-3,0)-(7,5).
				double x 				= 0.5 			* (projection.Position.Min.X	+projection.Position.Max.X);
				double my_half_width 	= 0.5 			*your_height_meters			*screenRatio.Scale;
				double my_x1 			= x-my_half_width;
				double my_x2 			= x+my_half_width;
				fittedBounds.Set(new EventRunner.Point2D(my_x1, projection.Position.Min.Y), new EventRunner.Point2D(my_x2, projection.Position.Max.Y));
			}
		}

		private void Update()
		{
			Fit ();
		}

		// Eventhandlers
		private void OnProjectionChanged()
		{
			Update ();
		}

		private void OnScreenRatioChanged()
		{
			Update ();
		}
	}
}
