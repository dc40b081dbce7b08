using System;
using eaba;
using s3;

namespace Licensing {
    [global::System.ComponentModel.Composition.Export]
    internal class FrameFactory: IFilterResolver {
        /// <summary>
        /// Throws when frameKey is not in the system's list; otherwise returns a filter for that
        /// license and frame.
        /// </summary>
        public usme ResolveFilter( License license, string frameKey ) {
            usld system = license.lwyp;
            int frameIndex = ((ReadOnlyItemList<ItemEntry>)system.yvoi).nsfm( frameKey );
            if ( frameIndex == -1 ) {
                throw new ArgumentException( "A frame with key '" + frameKey + "' does not exist in the given system ('"
                + license.lwyp + "')" );
            }
            usme filter = new usme();
            filter.kylz( license );
            filter.kylz( system, frameIndex );
            return filter;
        }

        public usme ResolveTarget( IPatchTrack track, License license ) {
            usld system = license.lwyp;
            uslx target = new uslx();
            target.ssvq.ycoq( license );
            usme filter = target.ssvq.nwhl;
            string frameKey = track.Current.taci;
            int frameIndex = ((ReadOnlyItemList<ItemEntry>)system.yvoi).nsfm( frameKey );
            if ( frameIndex == -1 ) {
                throw new ArgumentException( "A frame with key '" + frameKey + "' does not exist in the given system ('"
                + license.lwyp + "')" );
            }
            filter.kylz( system, frameIndex );
            // Box slots below track.Index are then filled from the track items in order, and each
            // key must resolve to a box type.
            filter.kylz( system, track.Index );
            for ( int i = 0; i < track.Index; i++ ) {
                string boxKey = track.Items[ i ].wjuj.mesb;
                ArrayTypeDefinition boxType = ((ReadOnlyItemList<ArrayTypeDefinition>)system.yvoi).nsfm( boxKey );
                if ( boxType == null ) {
                    throw new ArgumentException( "A box type with key '" + boxKey + "' does not exist in the given system ('" + license.lwyp + "')" );
                }
                int count = ((ListBase<uslg>)boxType.jkcr).Count;
                ((ListBase<usmc>)filter.yhcg)[ i ].okhe( boxKey, count );
                ((ListBase<usmc>)filter.yhcg)[ i ].gbhj = track.Segments[ i ].ragh.ltpp;
            }
            return target.ssvq.nwhl;
        }
    }
}
