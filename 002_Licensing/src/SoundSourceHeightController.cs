/*
 * Answers state queries about a sound source from the flags its provider evaluates. When a query
 * succeeds, it also moves the source vertically through a freshly created delta applier. IsActive
 * raises a locked, selected source to just above flags.Height. CanStart lowers a locked, hidden
 * source to just below flags.Width.
 */
using System;

namespace Licensing {
    [global::System.ComponentModel.Composition.Export]
    internal class SoundSourceHeightController: IStateQuery {
        private readonly IFlagProvider flagProvider;
        private readonly IDeltaApplierFactory deltaApplierFactory;
        /// <summary>
        /// Public and mutable, so a change affects every instance. It nudges both targets by
        /// 0.0001; for example, Height 2.5 becomes 2.5001.
        /// </summary>
        public static double Tolerance = 0.0001;

        public SoundSourceHeightController( IFlagProvider sourceHeightLimitFactory, IDeltaApplierFactory soundSourceHeightAdjustmentFactory ) {
            // Validation runs before any field is set, and the exceptions carry the constructor
            // parameter names.
            ValidateArguments( sourceHeightLimitFactory, soundSourceHeightAdjustmentFactory );
            this.flagProvider = sourceHeightLimitFactory;
            this.deltaApplierFactory = soundSourceHeightAdjustmentFactory;
        }

        public bool IsActive( IPanelModel soundSource ) {
            IFlags flags = this.GetFlags( soundSource );
            // Flags are evaluated once, and the same IFlags object supplies both the test and the
            // target height.
            if ( CanRaise( flags ) ) {
                this.Raise( soundSource, flags.Height + Tolerance );
                return true;
            }
            return false;
        }

        public bool CanStart( IPanelModel soundSource ) {
            IFlags flags = this.GetFlags( soundSource );
            if ( CanLower( flags ) ) {
                this.Lower( soundSource, flags.Width - Tolerance );
                return true;
            }
            return false;
        }

        private void Raise( IPanelModel soundSource, double zCoordinate ) {
            this.CreateAdjuster( soundSource ).ApplyIncrease( zCoordinate );
        }

        private void Lower( IPanelModel soundSource, double zCoordinate ) {
            this.CreateAdjuster( soundSource ).ApplyDecrease( zCoordinate );
        }

        private IDeltaApplier CreateAdjuster( IPanelModel soundSource ) {
            return this.deltaApplierFactory.CreateDeltaApplier( soundSource );
        }

        private IFlags GetFlags( IPanelModel soundSource ) {
            return this.flagProvider.Evaluate( soundSource );
        }

        private static bool CanLower( IFlags flags ) => flags.IsLocked && flags.IsHidden;

        private static bool CanRaise( IFlags flags ) => flags.IsLocked && flags.IsSelected;

        private static void ValidateArguments( IFlagProvider flagProvider, IDeltaApplierFactory deltaApplierFactory ) {
            if ( flagProvider == null ) {
                throw new ArgumentNullException( "sourceHeightLimitFactory" );
            }
            if ( deltaApplierFactory == null ) {
                throw new ArgumentNullException( "soundSourceHeightAdjustmentFactory" );
            }
        }
    }
}
