namespace s4fgwi
{
    /// <summary>Makes the export/remove system definitions dialog contents (s4fgi.IManageSystemDefinitionsView), a new one on every call.</summary>
    public class WinFormsManageSystemDefinitionsViewFactory : s4fgi.IManageSystemDefinitionsViewFactory
    {
        public s4fgi.IManageSystemDefinitionsView CreateView()
        {
            return new ManageSystemDefinitionsView();
        }
    }
}
