/*
 * Links a placement point to a refreshable element: the view's scene origin sits at the point's
 * unit, and Scale reads and writes the point's X. State changes are reported through StateToggled
 * and Moved.
 */
using System;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
namespace Licensing
{
	internal class SoundSourceView : IToggleable, IPlacement
	{
		private readonly IPoint point;
		private readonly IRefreshable4 element;
		private readonly PositionOrientation2 connector;
		public SoundSourceView( IPoint point, IRefreshable4 element )
		{
			CheckElement( element );
			this.point = point;
			this.element = element;
			// The 2D unit is placed in the X-Z plane at height zero. The translation is fixed
			// here, so later changes to point.Unit do not move it.
			connector = new PositionOrientation2( new Rotation(),
				new Translation( new Point3D( this.point.Unit.X, 0.0, this.point.Unit.Y ) ) );
		}
		public IScene Origin
		{
			get { return connector; }
		}
		public Point3D Offset
		{
			get { return new Point3D( 0.0, -1.0, 0.0 ); }
		}
		public double Scale
		{
			get { return point.X; }
			set
			{
				point.X = value;
				// Editing Scale reports false, while Reset and Apply both report true.
				EventRaiser.Raise( StateToggled, false );
			}
		}
		public void Toggle()
		{
			EventRaiser.Raise( Moved );
			element.Update();
		}
		public IFrameSource Region
		{
			get { return element; }
		}
		public event Action Moved;
		public void Reset()
		{
			EventRaiser.Raise( StateToggled, true );
		}
		public event Action<bool> StateToggled;
		public void Apply()
		{
			EventRaiser.Raise( StateToggled, true );
		}
		private static void CheckElement( IFrameSource element )
		{
			if( element == null )
			{
				throw new ArgumentNullException( "soundSourceElement" );
			}
		}
	}
}
