using System;

namespace Licensing
{
    /// <summary>
    /// The plane that a source's outline is projected onto, followed as it moves; Dispose lets go of
    /// what it follows.
    /// </summary>
    internal interface IProjectionModel : IPositionable, IDisposable
    {
    }
}
