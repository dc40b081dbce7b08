namespace s4fgwi
{
    /// <summary>Makes the Windows Forms areas view of each audience zone.</summary>
    public class WinFormsZoneAreasViewFactory : s4fgi.IZoneAreasViewFactory
    {
        public s4fgi.IZoneAreasView CreateView()
        {
            return new ZoneAreasView();
        }
    }
}
