using BRASATRA.Sync;




namespace Licensing {
/// <summary>
/// A visibility value with the numbered point that caused it; both fixed at construction.
/// </summary>
internal class  ChangeStatus {

    // (settable) IsVisible
    private bool  mIsVisible;
    public  bool  IsVisible {
        get { return mIsVisible; }
        private set { mIsVisible = value; }
    }


    // (settable) Reason
    private NumberedPoint  mReason;
    public  NumberedPoint  Reason {
        get { return mReason; }
        private set { mReason = value; }
    }


    public ChangeStatus(bool isVisible, NumberedPoint reason) {
        IsVisible = isVisible;
        Reason    = reason;
    }


}

}
