using s4sy;

namespace s4syno
{
    /// <summary>
    /// Builds the changes that the local server makes to the library.
    /// </summary>
    public class CommandObjectFactory : ICommandObjectFactory
    {
        public ICommandObject CreateRemoveCommand() => new ItemCommand(true);

        public ICommandObject CreateUpdate() => new ItemCommand(false);
    }
}
