/*
 * Pairs an enabled flag with an audience zone; both are set once in the constructor and are
 * read-only from outside, since both setters are private.
 */
namespace Licensing
{
    class FlagAndTarget
    {
        private bool isEnabled;
        private AudienceZone target;

        public FlagAndTarget(bool enabled, AudienceZone zone)
        {
            IsEnabled = enabled;
            Target = zone;
        }

        public bool IsEnabled { get => isEnabled; private set => isEnabled = value; }

        public AudienceZone Target
        {
            get { return target; }
            private set { target = value; }
        }
    }
}
