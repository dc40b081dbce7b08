/*
 * Keeps one history handle per audience area and rebuilds a flat list of point paths whenever the
 * set of areas changes or any handle reports invalidation. The constructor registers the areas
 * already present and then subscribes to later additions and removals. Every path is rebuilt in
 * profile_Changed, which shifts each cluster path up by its area's Length and then raises
 * ProfilesChanged.
 */
using S4.Core;
using BRASATRA.Focus.GUI.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Licensing
{
    [Export]
    class AudienceAreaProfiles
        : IHistoryProvider
    {
        readonly IHistoryFactory profileFactory;
        /// <summary>
        /// Dictionary.Add throws if an area is added twice, and the indexer in removal throws
        /// KeyNotFoundException for an area never added.
        /// </summary>
        readonly Dictionary<IEditableItem, IHistoryHandle> profiles = new Dictionary<IEditableItem, IHistoryHandle>();
        readonly List<PointPath> profileLines = new List<PointPath>();

        public AudienceAreaProfiles(IObservableSeries<IEditableItem> audienceAreas, IHistoryFactory audienceAreaProfileFactory)
        {
            if (audienceAreas == null)
            {
                throw new ArgumentNullException("audienceAreas");
            }

            if (audienceAreaProfileFactory == null)
            {
                throw new ArgumentNullException("audienceAreaProfileFactory");
            }

            profileFactory = audienceAreaProfileFactory;

            profileSources_added(audienceAreas.Items);
            audienceAreas.ItemsAdded += (profileSources_added);
            audienceAreas.ItemsRemoved += (profileSources_removed);
        }

        void profileSources_removed(IEnumerable<IEditableItem> areas)
        {
            foreach (var area in areas)
            {
                // Unhooking before removal stops a later invalidation of the dropped handle from
                // triggering a rebuild.
                profiles[area].Invalidated -= (profile_Changed);
                profiles.Remove(area);
            }
            // One rebuild per batch, not per area.
            profile_Changed();
        }

        void profileSources_added(IEnumerable<IEditableItem> areas)
        {
            foreach (var area in areas)
            {
                var profile = profileFactory.CreateHandle(area);
                profile.Invalidated += (profile_Changed);
                profiles.Add(area, profile);
            }
            profile_Changed();
        }

        void profile_Changed()
        {
            // Always a full rebuild from every handle.
            profileLines.Clear();

            foreach (var item in profiles.Keys)
            {
                // Example: an area with Length 3 moves a cluster point (1, 2) to (1, 5).
                var offset = item.Length;
                var lines = profiles[item].GetClusters()
                    .Select(line => ShiftVertically(line, offset));

                this.profileLines.AddRange(lines);
            }
            EventRaiser.Raise(ProfilesChanged);
        }

        static PointPath ShiftVertically(PointPath path, double offset)
        {
            // Builds a new path instead of changing the one the handle returned.
            PointPath result = new PointPath();
            foreach (var point in path.Points)
            {
                result.AddPoint(point + new Point2D(0, offset));
            }
            return result;
        }

        public IEnumerable<PointPath> GetProfiles()
        {
            // Returns the backing list, which the next rebuild clears and refills.
            return profileLines;
        }

        public event Action ProfilesChanged;
    }
}
