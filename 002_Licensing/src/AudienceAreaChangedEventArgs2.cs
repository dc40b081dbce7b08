using BRASATRA.Focus.Model;


namespace Licensing {
/// <summary>
/// Carries one audience-area change notification: the changed object, the kind of change and the
/// project stage it belongs to. All values are fixed at construction.
/// </summary>
internal class  AudienceAreaChangedEventArgs2 {

    // (settable) B
    private object          mB;
    public  object B {
        get { return mB; }
        private set { mB = value; }
    }


    // (settable) ChangedType
    private AudienceAreaChangedTypes  mChangedType;
    public  AudienceAreaChangedTypes  ChangedType {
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
        B           = b;
        ChangedType = changedType;
        Stage       = stage;
    }


    public override string ToString() {
        // Prints the type name without the trailing 2, so log output reads as
        // AudienceAreaChangedEventArgs.
        return "AudienceAreaChangedEventArgs(" + B + ", " + ChangedType + ", " + Stage + ")";
    }

}

}
