namespace s4fgwi
{
    /// <summary>Makes the box panels of line arrays (s4fgi.grdc), a new one on every call.</summary>
    public class WinFormsLinearrayViewFactory : s4fgi.grel
    {
        public s4fgi.grdc fiii()
        {
            return new LinearrayView();
        }
    }
}
