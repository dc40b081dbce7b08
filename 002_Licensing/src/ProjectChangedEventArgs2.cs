/*
 * Describes a project change by its access type. The constructor sets the stage to
 * FinishedDragging and the payload to null, and nothing else in the class changes either of them.
 */
using BRASATRA.Focus.Model;

namespace Licensing
{
    internal class ProjectChangedEventArgs2
    {
        public ProjectChangedEventArgs2(Access type)
        {
            this.type = type;
            payload = null;

            trigger = ProjectChangedStage.FinishedDragging;
        }

        private readonly object payload;
        public object Payload
        {
            get { return payload; }
        }

        private Access accessType;
        public Access type
        {
            get
            {
                return accessType;
            }
            private set
            {
                accessType = value;
            }
        }

        private BRASATRA.Focus.Model.ProjectChangedStage stage;
        public BRASATRA.Focus.Model.ProjectChangedStage trigger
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

        public override string ToString()
        {
            // With a null payload the first slot prints empty, giving text such as
            // "ProjectChangedEventArgs(, ..., FinishedDragging)".
            return string.Format("ProjectChangedEventArgs({0}, {1}, {2})", Payload, type, trigger);
        }
        
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            if (! (obj is ProjectChangedEventArgs2))
            {
                return false;
            }

            ProjectChangedEventArgs2 inst = obj as ProjectChangedEventArgs2;
            // Payload is compared by reference and trigger is left out, so two instances with the
            // same access type are equal, since both payloads are null.
            return inst.Payload == Payload && inst.type == type;
        }
    }
}
