namespace s4fgwi
{
    /// <summary>Makes the Windows Forms views of areas relative to their zone's origin.</summary>
    public class WinFormsPolarViewFactory : s4fgi.PolarViewFactory
    {
        public s4fgi.IPolarView CreateView()
        {
            return new PolarView();
        }
    }
}
