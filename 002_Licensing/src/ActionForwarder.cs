namespace Licensing
{
    using System;

    /// <summary>
    /// Forwards change notifications to a callback.
    /// </summary>
    internal class ActionForwarder : IChangeNotifier
    {
        /// <summary>
        /// Called synchronously for every notification.
        /// </summary>
        private readonly Action<ChangeKind> notify;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionForwarder"/> class.
        /// </summary>
        /// <param name="setDataSource">
        /// The callback that receives the notifications.
        /// </param>
        public ActionForwarder(Action<ChangeKind> setDataSource)
        {
            this.notify = setDataSource;
        }

        /// <summary>
        /// Passes the change to the callback.
        /// </summary>
        /// <param name="source">
        /// The kind of change.
        /// </param>
        public void NotifyChange(ChangeKind source)
        {
            this.notify(source);
        }
    }
}
