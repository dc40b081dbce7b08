/*
 * Stores a project change as a source object, a scope and a stage, all fixed at construction.
 * Unlike Source and Stage, the scope sits behind a private property named type, so code outside
 * the class cannot read it.
 */
using BRASATRA.Focus.Model;

namespace Licensing
{
    internal class ProjectChangeRecord
    {
        #region PUBLIC PROPERTIES

        public object Source
        {
            get
            {
                return changedBy;
            }
            private set
            {
                changedBy = value;
            }
        }

        private Scope type
        {
            get
            {
                return scope;
            }
            set
            {
                scope = value;
            }
        }

        public ProjectChangedStage Stage
        {
            get
            {
                return stage;
            }
            private set
            {
                stage = value;
            }
        }

        #endregion

        #region PRIVATE FIELDS

        private object changedBy;
        private Scope scope;
        private ProjectChangedStage stage;

        #endregion

        public ProjectChangeRecord(object by, Scope type, ProjectChangedStage trigger)
        {
            this.Source = by;
            // Here this.type is the private property, while the bare type is the constructor
            // parameter that shadows it.
            this.type = type;
            this.Stage = trigger;
        }
    }
}
