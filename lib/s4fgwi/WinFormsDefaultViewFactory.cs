namespace s4fgwi
{
    /// <summary>Makes the Windows Forms views of areas in Cartesian form.</summary>
    public class WinFormsDefaultViewFactory : s4fgi.DefaultViewFactory
    {
        public s4fgi.IDefaultView CreateView()
        {
            return new DefaultView();
        }
    }
}
