namespace s4fgwi
{
    /// <summary>Makes the export/remove system definitions dialog contents (s4fgi.grby), a new one on every call.</summary>
    public class WinFormsManageSystemDefinitionsViewFactory : s4fgi.grer
    {
        public s4fgi.grby anep()
        {
            return new ManageSystemDefinitionsView();
        }
    }
}
