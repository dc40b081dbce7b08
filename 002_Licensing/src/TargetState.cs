/*
 * Pairs an activity flag with the sound source item it concerns; both are fixed by the
 * constructor, whose success argument becomes IsActive.
 */
namespace Licensing
{
    internal class TargetState
    {
        public TargetState(bool success, ISoundSourceItem target)
        {
            IsActive = success;
            // A null target is stored as given.
            Target = target;
        }

        private bool isActive;
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            private set
            {
                isActive = value;
            }
        }

        private ISoundSourceItem target;
        public ISoundSourceItem Target
        {
            get
            {
                return target;
            }
            private set
            {
                target = value;
            }
        }
    }
}
