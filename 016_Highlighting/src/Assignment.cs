namespace Highlighting
{
    using s4dgi;
    using global::Geometry;

    /// <summary>
    /// Class assigning a value source to a target.
    /// </summary>
    public class Assignment : IAssignment
    {
        private readonly TargetSelector target;
        private readonly ValueSource source;

        /// <summary>
        /// Initializes a new instance of the <see cref="Assignment"/> class.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="source">The source.</param>
        public Assignment(TargetSelector target, ValueSource source)
        {
            this.target = target;
            this.source = source;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Assignment"/> class.
        /// </summary>
        /// <param name="handle">The handle of the target object.</param>
        /// <param name="version">The version of the target object.</param>
        /// <param name="source">The source.</param>
        public Assignment(ObjectHandle handle, ulong? version, ValueSource source)
            : this(new TargetSelector(handle, version), source)
        {
        }

        public TargetSelector Target { get { return this.target; } }

        public ValueSource Source { get { return this.source; } }
    }
}
