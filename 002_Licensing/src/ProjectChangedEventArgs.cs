/*
 * Bundles a sender object, a DisplayMode change type and a ProjectChangedStage for a project
 * change. All three are assigned once in the constructor through private setters. Nothing is
 * validated, so a null sender is stored as given.
 */
using BRASATRA.Focus.Model;



namespace Licensing {
internal class  ProjectChangedEventArgs {

    // (settable) B
    private object          mB;
    public  object B {
        get { return mB; }
        private set { mB = value; }
    }


    // (settable) ChangedType
    private DisplayMode  mChangedType;
    public  DisplayMode  ChangedType {
        get { return mChangedType; }
        private set { mChangedType = value; }
    }


    // (settable) Stage
    private ProjectChangedStage  mStage;
    public  ProjectChangedStage  Stage {
        get { return mStage; }
        private set { mStage = value; }
    }


    public ProjectChangedEventArgs(object b, DisplayMode changedType, ProjectChangedStage stage) {
        B           = b;
        ChangedType = changedType;
        Stage       = stage;
    }

}

}
