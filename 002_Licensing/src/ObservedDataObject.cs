/*
 * Ties the data object to one audio project: the constructor subscribes to its ProjectChanged
 * event, and each notification calls the inherited Pause; no handler is detached in this class.
 */
using S4.Core.Data.Objects;
using BRASATRA.ObjectModel.Interfaces;

namespace Licensing;

/// <summary>
/// Forwards every project change to Pause.
/// </summary>
internal class ObservedDataObject : Agents.DataObject
{
    private readonly IAudioProject project;

    public ObservedDataObject(IAudioProject speakerMatrix)
        : base(DataObjectType.StandardObject)
    {
        project = speakerMatrix;

        project.ProjectChanged += OnProjectChanged;
    }

    private void OnProjectChanged()
    {
        Pause();
    }
}
