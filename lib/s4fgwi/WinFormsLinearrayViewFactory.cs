namespace s4fgwi
{
    /// <summary>Makes the box panels of line arrays (s4fgi.ILinearrayView), a new one on every call.</summary>
    public class WinFormsLinearrayViewFactory : s4fgi.ILinearrayViewFactory
    {
        public s4fgi.ILinearrayView CreateView()
        {
            return new LinearrayView();
        }
    }
}
