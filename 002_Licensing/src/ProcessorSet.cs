namespace Licensing
{
    using BRASATRA.Sync;

    using global::Geometry;

    /// <summary>
    /// A wrapper around a collection of filter models.
    /// </summary>
    /// <typeparam name="TFilterModel">
    /// The type of the wrapped filter.
    /// </typeparam>
    public class ProcessorSet<TFilterModel> : IItemHolder<TFilterModel>, IIndexer where TFilterModel : class, s4sin.IChangeNotifier
    {
        /// <summary>
        /// Used by Seek to fill the collection when it has to grow.
        /// </summary>
        private readonly IItemFactory2<TFilterModel> defaultProcessorFactory;

        /// <summary>
        /// A collection of filter models.
        /// </summary>
        private s4sin.IProcessorList<TFilterModel> items;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessorSet{TFilterModel}"/> class.
        /// </summary>
        /// <param name="arrayFactory">
        /// A factory for observable arrays.
        /// </param>
        /// <param name="defaultProcessorFactory">
        /// A factory that returns an instance of the wrapped filter with default
        /// settings when called.
        /// </param>
        public ProcessorSet(s4sin.IProcessorProvider arrayFactory, IItemFactory2<TFilterModel> defaultProcessorFactory)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(arrayFactory, "arrayFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(defaultProcessorFactory, "defaultProcessorFactory");
            this.defaultProcessorFactory = defaultProcessorFactory;
            // The collection starts empty and only gets items through Seek or through the Items
            // setter.
            Items = arrayFactory.GetProcessorList<TFilterModel>();
        }

        #region Implementation of IIndexer

        /// <inheritdoc />
        public s4sin.IChangeNotifier Current => Items;

        #endregion

        /// <inheritdoc />
        public void Seek(int count)
        {
            // Grows the collection to count with default items. If count is at or below the
            // current size, this loop does nothing.
            for (var i = Items.Count; i < count; i++)
            {
                Items.AddProcessor(defaultProcessorFactory.CreateItem());
            }

            // Shrinks from the end, so the items that remain keep their indices. After both steps
            // Items.Count equals count for any count of zero or more.
            if (count < Items.Count)
            {
                Items.RemoveProcessorAt(Items.Count - count);
            }
        }

        /// <summary>
        /// Gets or sets the filter models.
        /// </summary>
        /// <remarks>
        /// The value should never be <see langword="null" />.
        /// </remarks>
        public s4sin.IProcessorList<TFilterModel> Items
        {
            // The setter swaps the whole collection without copying. Current returns the same
            // object, so a reader sees a replacement through Current.
            get { return items; }
            set { items = value; }
        }
    }
}
