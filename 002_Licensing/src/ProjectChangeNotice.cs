/*
 * Records one project change as an immutable triple of sender, option type and changed stage. Each
 * part is set once by the constructor through a private setter, and ToString renders all three.
 */
using BRASATRA.Focus.Model;

namespace Licensing
{
    internal class ProjectChangeNotice
    {
        #region PUBLIC PROPERTIES

        public object ChangedBy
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

        public Option ChangeType
        {
            get
            {
                return changeType;
            }
            private set
            {
                changeType = value;
            }
        }

        public ProjectChangedStage ChangedStage
        {
            get
            {
                return changedStage;
            }
            private set
            {
                changedStage = value;
            }
        }

        /// <summary>
        /// Arguments are stored as given, and the sender may be null.
        /// </summary>
        public ProjectChangeNotice(object sender, Option type, ProjectChangedStage trigger)
        {
            ChangedBy = sender;
            ChangeType = type;
            ChangedStage = trigger;
        }

        #endregion

        #region PRIVATE FIELDS

        private object changedBy;
        private Option changeType;
        private ProjectChangedStage changedStage;

        #endregion

        #region PUBLIC METHODS

        public override string ToString()
        {
            // A null sender formats as empty text, so the output then begins "ChangedBy=;"; the
            // other two parts use their own ToString.
            return string.Format("ChangedBy={0}; ChangeType={1}; ChangedStage={2}", ChangedBy, ChangeType, ChangedStage);
        }

        #endregion
    }
}
