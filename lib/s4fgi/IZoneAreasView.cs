using System;
using System.Collections.Generic;

namespace s4fgi
{
    /// <summary>
    /// The areas view of one audience zone: the views of its areas side by side, the zone's offset,
    /// the default/relative mode switch and the copy and operations buttons.
    /// </summary>
    public interface IZoneAreasView : IDisposable
    {
        event Action OperationsRequested;
        event Action CopyRequested;
        event Action DefaultModeRequested;
        event Action RelativeModeRequested;
        event Action<double> ViewOffsetChanged;

        void SetOffset(double offset);
        void ArrangeViews(IEnumerable<IAudienceView> views);
        void AddView(IAudienceView view);
        void RemoveView(IAudienceView view);
        void ShowDefaultMode();
        void ShowRelativeMode();
        void EnableCopy();
        void DisableCopy();
    }
}
