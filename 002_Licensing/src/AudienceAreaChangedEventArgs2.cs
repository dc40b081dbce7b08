/*
 * Carries the three values that describe an audience-area change: a sender object, the change
 * types and the stage. Each value is set once by the constructor through a private setter, so the
 * object does not change afterwards. ToString renders all three in one line.
 */
using BRASATRA.Focus.Model;


namespace Licensing {
internal class  AudienceAreaChangedEventArgs2 {

    // (settable) Source
    private object          mB;
    public  object Source {
        get { return mB; }
        private set { mB = value; }
    }


    // (settable) ChangeTypes
    private AudienceAreaChangedTypes  mChangedType;
    public  AudienceAreaChangedTypes  ChangeTypes {
        get { return mChangedType; }
        private set { mChangedType = value; }
    }


    // (settable) Stage
    private ProjectChangedStage  mStage;
    public  ProjectChangedStage  Stage {
        get { return mStage; }
        private set { mStage = value; }
    }


    public AudienceAreaChangedEventArgs2(object b, AudienceAreaChangedTypes changedType, ProjectChangedStage stage) {
        Source      = b;
        ChangeTypes = changedType;
        Stage       = stage;
    }


    public override string ToString() {
        // The printed name has no trailing 2. A null Source concatenates as an empty string, which
        // leaves an empty first slot.
        return "AudienceAreaChangedEventArgs(" + Source + ", " + ChangeTypes + ", " + Stage + ")";
    }

}

}
