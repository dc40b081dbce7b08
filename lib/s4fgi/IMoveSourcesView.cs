using System;

namespace s4fgi
{
    public interface IMoveSourcesView : IDisposable
    {
        event Action tebb;
        event Action tebi;
        event Action tebl;
        event Action tebc;
        event Action tebd;
        event Action tebe;
        event Action tebf;
        event Action tebg;
        event Action tebh;
        event Action tebj;
        event Action tebk;
        object esit();
        double lcgn { get; set; }
        double lcgo { get; set; }
    }
}
