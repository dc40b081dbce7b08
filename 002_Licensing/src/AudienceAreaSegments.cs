/*
 * Tracks one history handle per audience area, like AudienceAreaProfiles, but flattens every
 * cluster path into consecutive point-to-point intervals without any shift. Any area addition,
 * removal or handle invalidation rebuilds the whole segment list and raises SegmentsChanged.
 */
using BRASATRA.Focus.GUI.Interfaces;
using Geometry;
using S4.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Licensing
{
    [Export]
    class AudienceAreaSegments
        : IEventSource
    {
        readonly IHistoryFactory profileFactory;
        IObservableSeries<IEditableItem> audienceAreas;
        readonly Dictionary<IEditableItem, IHistoryHandle> profiles = new Dictionary<IEditableItem, IHistoryHandle>();
        readonly List<Interval> segments = new List<Interval>();

        public AudienceAreaSegments(IObservableSeries<IEditableItem> audienceAreas, IHistoryFactory profileFactory)
        {
            this.audienceAreas = audienceAreas;
            this.profileFactory = profileFactory;

            profileSources_added(audienceAreas.Items);
            audienceAreas.ItemsAdded += (profileSources_added);
            audienceAreas.ItemsRemoved += (profileSources_removed);
        }

        void profileSources_removed(IEnumerable<IEditableItem> areas)
        {
            foreach (var area in areas)
            {
                // Unhooking before removal keeps a dropped handle from triggering rebuilds.
                profiles[area].Invalidated -= (profile_Changed);
                profiles.Remove(area);
            }
            profile_Changed();
        }

        private void profileSources_added(IEnumerable<IEditableItem> areas)
        {
            foreach (var area in areas)
            {
                var profile = profileFactory.CreateHandle(area);
                profile.Invalidated += (profile_Changed);
                profiles.Add(area, profile);
            }
            profile_Changed();
        }

        private void profile_Changed()
        {
            segments.Clear();
            // Segment order follows dictionary enumeration, then cluster order within each handle.
            foreach (var path in profiles.Values.SelectMany(profile => profile.GetClusters()))
            {
                // A path of n points yields n - 1 intervals, and a path with zero or one point
                // yields none. Example: points A, B, C give A–B and B–C.
                for (int i = 0; i < path.Points.Count - 1; i++)
                {
                    segments.Add(new Interval(path.Points[i], path.Points[i + 1]));
                }
            }
            EventRaiser.Raise(SegmentsChanged);
        }

        public IEnumerable<Interval> GetSegments()
        {
            // The live list, cleared and refilled on each rebuild.
            return segments;
        }

        public event Action SegmentsChanged;
    }
}
