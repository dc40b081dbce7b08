/*
 * Pairs a visibility flag with the LineElement given as its reason. Both values are set only in
 * the constructor and are read through getters.
 */
using BRASATRA.Sync;

namespace Licensing {

internal class  ChangeState {

    // (settable) IsVisible
    private bool  mIsVisible;
    public  bool  IsVisible {
        get { return mIsVisible; }
        private set { mIsVisible = value; }
    }


    // (settable) Reason
    private LineElement  mReason;
    public  LineElement  Reason {
        get { return mReason; }
        private set { mReason = value; }
    }


    public ChangeState(bool isVisible, LineElement reason) {
        IsVisible = isVisible;
        Reason    = reason;
    }

}

}
