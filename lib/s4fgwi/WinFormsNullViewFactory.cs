namespace s4fgwi
{
    /// <summary>Makes the empty Windows Forms secondary-properties views.</summary>
    public class WinFormsNullViewFactory : s4fgi.INullViewFactory
    {
        public s4fgi.INullView CreateView()
        {
            return new NullView();
        }
    }
}
