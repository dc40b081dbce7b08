/*
 * Pairs an s4ge.Element target with an optional numeric id; both fields are readonly, so the
 * constructors fix them and the properties only read them back.
 */
namespace Canvas
{
    public class Anchor
    {
        private readonly ulong? id;
        private readonly s4ge.Element target;
        /// <summary>
        /// Leaves the id null to mean no id; the two-argument form also accepts null.
        /// </summary>
        public Anchor(s4ge.Element target)
        {
            this.target = target;
            this.id = null;
        }
        public Anchor(
            s4ge.Element target,
            ulong? id
        )
        {
            this.target = target;
            this.id = id;
        }
        public ulong? Id
        {
            get
            {
                return this.id;
            }
        }
        public s4ge.Element Target
        {
            get
            {
                return this.target;
            }
        }
    }
}
