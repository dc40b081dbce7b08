namespace Licensing
{
    using BRASATRA.Plugin.AudienceAreas;
    using Triangle = BRASATRA.Plugin.AudienceAreas.Triangle;
    using Vector3 = BRASATRA.Plugin.AudienceAreas.Vector3;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Provides the audience areas of the current document.
    /// </summary>
    internal class AudienceAreasProvider : IAudienceAreas
    {
        private readonly IObservableSeries<IGroupNode2> areaGroups;
        private readonly IDocumentState documentState;

        public AudienceAreasProvider(IObservableSeries<IGroupNode2> areaGroups, IDocumentState documentState)
        {
            this.areaGroups = areaGroups;
            this.documentState = documentState;
        }

        /// <summary>
        /// Gets a list of audience areas
        /// </summary>
        public IAudienceAreasConfiguration GetCurrentConfiguration()
        {
            // Groups are built first, and the flat area list is then taken from the same objects,
            // so both views share the same area instances.
            var groups = this.areaGroups.Items.Select(pt =>
            {
                return this.CreateGroup(pt);
            })
            .ToArray();

            return new AudienceAreasConfiguration
            (
                groups.SelectMany(m => m.Areas).ToArray(),
                groups
            );
        }

        /// <summary>
        /// Creates the record of the audience areas of a group.
        /// </summary>
        /// <param name="group">The group holding the audience areas.</param>
        /// <returns>The record of the group.</returns>
        private AreaGroup CreateGroup(IGroupNode2 group)
        {
            return new AreaGroup
            {
                Name = group.Name,
                Areas = group.Members.Select(member => new AudienceArea(member, group, this.documentState)).ToArray()
            };
        }

        /// <summary>
        /// Class holding a record of a collection of triangles
        /// </summary>
        private class AreaGroup : IAudienceAreaGroup
        {
            /// <summary>
            /// The name associated with this record
            /// </summary>
            private string name;

            /// <summary>
            /// The areas in this record
            /// </summary>
            private IEnumerable<IAudienceArea> areas;

            public string Name
            {
                get
                {
                    return this.name;
                }

                set
                {
                    this.name = value;
                }
            }

            public IEnumerable<IAudienceArea> Areas
            {
                get
                {
                    return this.areas;
                }

                set
                {
                    this.areas = value;
                }
            }
        }

        /// <summary>
        /// Class holding a collection of triangles representing a single audience area
        /// </summary>
        private class AudienceArea : IAudienceArea
        {
            /// <summary>
            /// The collection of triangles
            /// </summary>
            private readonly IEnumerable<Triangle> triangles;

            /// <summary>
            /// Flag whether the audience area is active or not
            /// </summary>
            private readonly bool isActive;

            /// <summary>
            /// The elevation at which this audience area is intended to be projected
            /// </summary>
            private readonly double earHeight;

            /// <summary>
            /// The name of this area
            /// </summary>
            private readonly string name;

            public AudienceArea(IEditableItem area, IGroupNode2 group, IDocumentState documentState)
            {
                // An area counts as active when its tag matches an entry in the document's
                // audience area list; otherwise it is inactive.
                this.isActive = documentState.AudienceAreas.FirstOrDefault(p => area.Tag == p) != null;
                this.earHeight = area.Length;
                this.name = area.Name;

                // Triangles are projected once and stored in an array, so later document changes
                // need a new configuration.
                this.triangles = area.Children.Select(t => AudienceArea.Project(t, group.Body, area)).ToArray();
            }

            public IEnumerable<Triangle> Triangles
            {
                get { return this.triangles; }
            }

            public bool IsActive
            {
                get { return this.isActive; }
            }

            public double EarHeight
            {
                get { return this.earHeight; }
            }

            public string Name
            {
                get
                {
                    return this.name;
                }
            }

            /// <summary>
            /// Each segment is treated as a triangle made of its points 0 to 2.
            /// </summary>
            private static Triangle Project(Paths.CurveSegment segment, Paths.PositionOrientation2 source, IEditableItem area)
            {
                return new Triangle
                (
                    AudienceArea.Project(segment[0], source, area),
                    AudienceArea.Project(segment[1], source, area),
                    AudienceArea.Project(segment[2], source, area)
                );
            }

            private static Vector3 Project(EventRunner.Point3D point, Paths.PositionOrientation2 source, IEditableItem area)
            {
                point = source.Inverse(point);
                // Points are moved by the group transform and then raised by the ear height, e.g.
                // Z 1.0 with ear height 1.2 gives 2.2.
                return new Vector3(point.X, point.Y, point.Z + area.Length);
            }
        }

        private class AudienceAreasConfiguration : IAudienceAreasConfiguration
        {
            private readonly IEnumerable<IAudienceArea> areas;
            private readonly IEnumerable<IAudienceAreaGroup> groups;

            public AudienceAreasConfiguration(IAudienceArea[] areas, AreaGroup[] groups)
            {
                this.areas = areas;
                this.groups = groups;
            }

            public IEnumerable<IAudienceArea> Areas
            {
                get { return this.areas; }
            }

            public IEnumerable<IAudienceAreaGroup> Groups
            {
                get { return this.groups; }
            }
        }
    }
}
