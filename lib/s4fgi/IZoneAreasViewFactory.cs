namespace s4fgi
{
    /// <summary>
    /// Makes a new areas view for each audience zone that ZoneAreasController shows.
    /// </summary>
    public interface IZoneAreasViewFactory
    {
        IZoneAreasView CreateView();
    }
}
