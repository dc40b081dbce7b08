namespace Licensing
{
    /// <summary>
    /// What a source hands on for export and to the engine: the setup of its system (the element
    /// configuration and where it stands), filled between the setup's BeginUpdate and EndUpdate and
    /// closed by Finish.
    /// </summary>
    internal class ExportModel
    {
        public ExportSetup Setup { get; } = new ExportSetup();

        /// <summary>
        /// Closes the model; a setup that is still being updated cannot be handed on.
        /// </summary>
        public void Finish()
        {
            if (Setup.IsUpdating)
            {
                throw new System.InvalidOperationException("The setup is still being updated.");
            }
        }
    }
}
