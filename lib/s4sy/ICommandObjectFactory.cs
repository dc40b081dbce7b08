namespace s4sy
{
    /// <summary>
    /// Builds the changes that ILocalServer.Execute(command, item) makes to the library.
    /// </summary>
    public interface ICommandObjectFactory
    {
        /// <summary>
        /// Removes the item.
        /// </summary>
        ICommandObject CreateRemoveCommand();

        /// <summary>
        /// Stores the item, replacing the one with the same hash.
        /// </summary>
        ICommandObject CreateUpdate();
    }
}
