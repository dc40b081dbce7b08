/*
 * Describes a stage change for one zone: the sender, the zone index and the ProjectChangedStage,
 * each set once in the constructor. The index is stored unchecked, so negative or out-of-range
 * values pass through to readers.
 */
using BRASATRA.Focus.Model;



namespace Licensing {

internal class ProjectStageChangeArgs {

    // (settable) Sender
    private object  mSender;
    public  object Sender {
        get { return mSender; }
        private set { mSender = value; }
    }


    // (settable) ZoneIndex
    private int  mZoneIndex;
    public  int  ZoneIndex {
        get { return mZoneIndex; }
        private set { mZoneIndex = value; }
    }


    // (settable) Stage
    private ProjectChangedStage  mStage;
    public  ProjectChangedStage  Stage {
        get { return mStage; }
        private set { mStage = value; }
    }


    public ProjectStageChangeArgs(object sender, int zoneIndex, ProjectChangedStage stage) {
        Sender    = sender;
        ZoneIndex = zoneIndex;
        Stage     = stage;
    }

}

}
