/*
 * Reports each entry of the project's AudienceZoneManager.Layers as an Error issue. The message is
 * formatted from the start and end labels of that entry, and the origin is the Store text of the
 * start item's Display. The list is rebuilt on AreaListChanged and on MembershipChanged, and
 * Changed is raised only when it differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using BRASATRA.Focus;
using BRASATRA.Focus.DerivedModel;

namespace Licensing
{
    internal class ProjectErrorMessages : IDisposableSource, IDisposable
    {
        private readonly IDocumentState _project;

        public ProjectErrorMessages(IDocumentState project)
        {
            _project = project;
            Items = new ValidationIssue[0];
            UpdateMessages();
            _project.AudienceZoneManager.AreaListChanged += OnAudienceZonesChanged;
            _project.AudienceZoneManager.MembershipChanged += OnAudienceZonesChanged;
        }

        public void Dispose()
        {
            _project.AudienceZoneManager.AreaListChanged -= OnAudienceZonesChanged;
            _project.AudienceZoneManager.MembershipChanged -= OnAudienceZonesChanged;
        }

        public IEnumerable<ValidationIssue> Items { get; private set; }

        public event Action Changed;

        /// <summary>
        /// There are two overloads because the two AudienceZoneManager events pass different
        /// argument types; both just rebuild.
        /// </summary>
        private void OnAudienceZonesChanged(object sender, FlagAndTarget e)
        {
            UpdateMessages();
        }

        private void OnAudienceZonesChanged(object sender, EdgeList e)
        {
            UpdateMessages();
        }

        private void UpdateMessages()
        {
            // Layers is read afresh on each rebuild, so an empty Layers yields an empty list.
            ValidationIssue[] newMessages = _project.AudienceZoneManager.Layers
                .Select(intersection => CreateErrorMessage(intersection))
                .ToArray();

            if (newMessages.SequenceEqual(Items))
            {
                return;
            }

            Items = newMessages;
            EventRaiser.Raise(Changed);
        }

        private static ValidationIssue CreateErrorMessage(GraphEdge intersection)
        {
            return new ValidationIssue(
                Severity.Error,
                string.Format(Strings.WarningIntersectingAreasSideView, intersection.Start.Label, intersection.End.Label),
                ((IInteractiveItem)intersection.Start).Display.Store.ToString());
        }
    }
}
