/*
 * Holds two axis scale factors, which start at 1 or are copied from another IViewScale. Later
 * changes to the source are not seen here.
 */
namespace s4dtd {

internal class ScaleFactors : IViewScale
{
    private double scaleX;
    private double scaleY;

    public ScaleFactors() : base()
    {
        ScaleX = 1;
        ScaleY = 1;
    }
    public ScaleFactors(IViewScale source) : base()
    {
        ScaleX = source.ScaleX;
        ScaleY = source.ScaleY;
    }

    public double ScaleX
    {
        get
        {
            return scaleX;
        }
        set
        {
            scaleX = value;
        }
    }
    public double ScaleY
    {
        get
        {
            return scaleY;
        }
        set
        {
            scaleY = value;
        }
    }
}
}
