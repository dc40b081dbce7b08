using BRASATRA.Sync;




namespace Licensing {
/// <summary>
/// Whether the numbered point was added (false: removed, or a null point for a cleared list) and the point; both fixed at construction.
/// </summary>
internal class  ChangeStatus {

    // (settable) IsAdded
    private bool  mIsAdded;
    public  bool  IsAdded {
        get { return mIsAdded; }
        private set { mIsAdded = value; }
    }


    // (settable) Point
    private NumberedPoint  mPoint;
    public  NumberedPoint  Point {
        get { return mPoint; }
        private set { mPoint = value; }
    }


    public ChangeStatus(bool isAdded, NumberedPoint point) {
        IsAdded = isAdded;
        Point    = point;
    }


}

}
