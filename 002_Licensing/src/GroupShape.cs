/*
 * Describes one group item with fixed name, label, visibility, start and end points, length and
 * point list, plus a mesh kind. The constructor sets those values. Index and Count can be assigned
 * later. While unset or negative they read as 30 and 1. MeshPathBuilder builds the outline paths
 * and anchor points from the mesh kind on first read, and they are cached in fields.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace Licensing {
    internal class GroupShape : IPatchSegment
    {
        private readonly eaba.Mesh kind;
        private readonly global::Geometry.Point3D start;
        private readonly bool isVisible;
        private readonly string name;
        private readonly string label;
        private readonly List<global::Geometry.Point3D> points;
        private readonly global::Geometry.Point3D end;
        private readonly double length;
        private List<GraphicsPath> outlines;
        private List<global::Geometry.Point3D> anchors;
        private int index;
        /// <summary>
        /// Index and Count start at -1, which the getters treat as unset.
        /// </summary>
        private int count;

        /// <summary>
        /// The public constructor chains here and then sets kind.
        /// </summary>
        private GroupShape(string name, string label, bool isVisible, global::Geometry.Point3D end, global::Geometry.Point3D start, double length, List<global::Geometry.Point3D> points)
        {
            this.index = -1;
            this.count = -1;
            this.name = name;
            this.label = label;
            this.isVisible = isVisible;
            this.end = end;
            this.start = start;
            this.length = length;
            this.points = points;
        }

        public GroupShape(string name, string label, bool isVisible, global::Geometry.Point3D end, global::Geometry.Point3D start, double length, List<global::Geometry.Point3D> points,
            eaba.Mesh kind) : this(name, label, isVisible, end, start, length, points)
        {
            this.kind = kind;
            this.outlines = null;
        }

        public eaba.Mesh Kind
        {
            get { return this.kind; }
        }
        /// <summary>
        /// Any negative stored value, including the initial -1, reads as 30.
        /// </summary>
        public int Index
        {
            get
            {
                if (this.index >= 0) {
                    return this.index;
                }
                return 30;
            }
            set { this.index = value; }
        }
        /// <summary>
        /// Any negative stored value reads as 1.
        /// </summary>
        public int Count
        {
            get
            {
                if (this.count >= 0) {
                    return this.count;
                }
                return 1;
            }
            set { this.count = value; }
        }
        public global::Geometry.Point3D Start
        {
            get { return this.start; }
        }
        public bool IsVisible
        {
            get { return this.isVisible; }
        }
        public string Name
        {
            get { return this.name; }
        }
        public string Label
        {
            get { return this.label; }
        }
        /// <summary>
        /// Returns the list passed to the constructor, so changes made through either reference are
        /// shared.
        /// </summary>
        public List<global::Geometry.Point3D> Points
        {
            get { return this.points; }
        }
        public global::Geometry.Point3D End
        {
            get { return this.end; }
        }
        /// <summary>
        /// The cached list is exposed as an enumerable, built once from the mesh kind.
        /// </summary>
        public IEnumerable<GraphicsPath> Outlines
        {
            get
            {
                if (this.outlines == null) {
                    this.outlines = MeshPathBuilder.BuildOutlinePaths(this.Kind);
                }
                return this.outlines;
            }
        }
        /// <summary>
        /// Built with BuildWallNodes on first read and cached, like Outlines.
        /// </summary>
        public List<global::Geometry.Point3D> Anchors
        {
            get
            {
                if (this.anchors == null) {
                    this.anchors = MeshPathBuilder.BuildWallNodes(this.Kind);
                }
                return this.anchors;
            }
        }
        public double Length
        {
            get { return this.length; }
        }
        public override string ToString()
        {
            return this.Label;
        }
    }
}
