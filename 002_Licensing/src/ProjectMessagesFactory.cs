/*
 * Exported factory that checks the project for null once, then creates a new ProjectErrorMessages
 * for that project on each call.
 */
using System.ComponentModel.Composition;
using Geometry;

namespace Licensing
{
    [Export]
    internal class ProjectMessagesFactory : IBuilderC
    {
        private readonly IDocumentState _project;

        public ProjectMessagesFactory(IDocumentState project)
        {
            ArgumentGuard.ThrowIfNullNamed(project, nameof(project));

            _project = project;
        }

        public IDisposableSource CreateProjectMessages()
        {
            return new ProjectErrorMessages(_project);
        }
    }
}
