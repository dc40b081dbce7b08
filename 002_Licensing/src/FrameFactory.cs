/*
 * Builds Preset objects from a license's system content. One method sets only the frame type for a
 * given key. The other also fills one element per track position with a box type, its input count
 * and a splay angle. Unknown frame or box keys raise ArgumentException naming the key and the
 * license.
 */
using System;
using eaba;
using s3;

namespace Licensing {
    [global::System.ComponentModel.Composition.Export]
    internal class FrameFactory: IFilterResolver {
        public Preset ResolveFilter( License license, string frameKey ) {
            SystemContent system = license.Content;
            int frameIndex = system.Frames.IndexOf( frameKey );
            if ( frameIndex == -1 ) {
                throw new ArgumentException( "A frame with key '" + frameKey + "' does not exist in the given system ('"
                + license.Name + "')" );
            }
            Preset filter = new Preset();
            filter.SetType( system, system.Frames[ frameIndex ] );
            return filter;
        }

        public Preset ResolveTarget( IPatchTrack track, License license ) {
            SystemContent system = license.Content;
            Preset filter = new Preset();
            string frameKey = track.Current.Name;
            int frameIndex = system.Frames.IndexOf( frameKey );
            if ( frameIndex == -1 ) {
                throw new ArgumentException( "A frame with key '" + frameKey + "' does not exist in the given system ('"
                + license.Name + "')" );
            }
            filter.SetType( system, system.Frames[ frameIndex ] );
            filter.SetElementCount( system, track.Index );
            // Loops track.Index times, so Items and Segments must hold at least that many entries.
            // An Index of 0 leaves the preset with no element settings.
            for ( int i = 0; i < track.Index; i++ ) {
                string boxKey = track.Items[ i ].Output.Name;
                ArrayTypeDefinition boxType = system.ArrayTypes.Find( boxKey );
                // A missing box type throws midway, and the partly filled preset is not returned.
                if ( boxType == null ) {
                    throw new ArgumentException( "A box type with key '" + boxKey + "' does not exist in the given system ('" + license.Name + "')" );
                }
                int count = boxType.Inputs.Count;
                filter.Elements[ i ].SetType( boxKey, count );
                filter.Elements[ i ].SplayAngle = track.Segments[ i ].Position.Value;
            }
            return filter;
        }
    }
}
