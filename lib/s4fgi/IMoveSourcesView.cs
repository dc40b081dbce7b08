using System;

namespace s4fgi
{
    public interface IMoveSourcesView : IDisposable
    {
        event Action CloseRequested;
        event Action MoveStepEdited;
        event Action RotationStepEdited;
        event Action MoveXPositiveRequested;
        event Action MoveYPositiveRequested;
        event Action MoveZPositiveRequested;
        event Action MoveXNegativeRequested;
        event Action MoveYNegativeRequested;
        event Action MoveZNegativeRequested;
        event Action RotatePositiveRequested;
        event Action RotateNegativeRequested;
        object GetView();
        double MoveStep { get; set; }
        double RotationStep { get; set; }
    }
}
