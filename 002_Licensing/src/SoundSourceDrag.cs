/*
 * Holds the state for dragging one sound source: the offset between its position and the cursor,
 * its starting origin and two message sinks. One sink snaps onto other sources; the other
 * positions against the given snap objects. The current modifier keys decide which sink is active.
 */
using System;
using System.Windows.Forms;

using Geometry;

namespace Licensing {
    internal class SoundSourceDrag {
        private readonly IPanelModel soundSource;
        private readonly EventRunner.Point2D cursorOffset;
        private readonly Func<Keys> getModifierKeys;
        private readonly EventRunner.Point3D startPosition;
        private readonly IMessageSink2 positioner;
        private readonly IMessageSink2 snapper;

        public SoundSourceDrag( IPanelModel soundSource, EventRunner.Point2D realWorldOffsetFromCursorPosition, Func<Keys> getModifierKeys, CompositeConstraint snapObjects, IObservableSeries<IPanelModel> soundSourcesCollection, IMessageRouter soundSourceTransformationsFactory ) {
            ArgumentGuard.ThrowIfNullNamed( soundSource, "soundSource" );
            ArgumentGuard.ThrowIfNullNamed( getModifierKeys, "getModifierKeys" );
            ArgumentGuard.ThrowIfNullNamed( snapObjects, "snapObjects" );
            ArgumentGuard.ThrowIfNullNamed( soundSourcesCollection, "soundSourcesCollection" );
            this.soundSource = soundSource;
            // Example: a position with MinX 5 and MaxX 2 and an offset of (1, 0.5) give a cursor
            // offset of (4, 1.5).
            double x = this.soundSource.Layout.Position.MinX - realWorldOffsetFromCursorPosition.X;
            double y = this.soundSource.Layout.Position.MaxX - realWorldOffsetFromCursorPosition.Y;
            this.cursorOffset = new EventRunner.Point2D( x, y );
            this.getModifierKeys = getModifierKeys;
            this.startPosition = this.soundSource.Layout.Position.Origin;
            // The snapper gets a fresh PositionFactory both as its display info source and inside
            // the height adjuster factory.
            this.snapper = soundSourceTransformationsFactory.Route( soundSource, soundSourcesCollection, new PositionFactory(), new SoundSourceAdjusterFactory( new PositionFactory() ) );
            this.positioner = new SoundSourcePositionerFactory().CreateMessageSink( soundSource, snapObjects );
        }

        public IPanelModel SoundSource {
            get { return this.soundSource; }
        }

        private IMessageSink2 GetActiveSink() {
            // The equality test is exact, so Control alone selects the snapper, while Control plus
            // Shift falls back to the positioner.
            if ( this.getModifierKeys() == Keys.Control ) {
                return this.snapper;
            } else {
                return this.positioner;
            }
        }
    }
}
