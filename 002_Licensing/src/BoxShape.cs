/*
 * Describes one box item through fixed values set at construction: name, label, start and end
 * points, duration, enabled flag, volume and a mesh kind. Only the outline paths and wall points
 * are built later. MeshPathBuilder builds them from the mesh kind on first read, and the result is
 * cached in a field. Later reads return the same list objects. ToString yields the label, so any
 * list that shows the object displays its label.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace Licensing {
    internal class BoxShape : IPatchItem
    {
        private readonly eaba.Mesh kind;
        private readonly global::Geometry.Point3D start;
        private readonly string name;
        private readonly string label;
        private readonly global::Geometry.Point3D end;
        private readonly double duration;
        private readonly bool isEnabled;
        private readonly double volume;
        /// <summary>
        /// Null until Outlines is first read.
        /// </summary>
        private List<GraphicsPath> outlines;
        private List<global::Geometry.Point3D> points;

        /// <summary>
        /// The public constructor chains here first, then assigns kind and volume, so the zero
        /// volume set here never survives a public construction.
        /// </summary>
        private BoxShape(string name, string label, global::Geometry.Point3D end, global::Geometry.Point3D start, double duration, bool isEnabled)
        {
            this.name = name;
            this.label = label;
            this.end = end;
            this.duration = duration;
            this.isEnabled = isEnabled;
            this.start = start;
            this.volume = 0d;
        }

        public BoxShape(string name, string label, global::Geometry.Point3D end, global::Geometry.Point3D start, double duration, bool isEnabled, 
            eaba.Mesh kind, double volume) : this(name, label, end, start, duration, isEnabled)
        {
            this.kind = kind;
            this.outlines = null;
            this.volume = volume;
        }
        
        public eaba.Mesh Kind
        {
            get { return this.kind; }
        }
        public global::Geometry.Point3D Start
        {
            get { return this.start; }
        }
        public double Volume
        {
            get { return this.volume; }
        }
        public string Name
        {
            get { return this.name; }
        }
        public string Label
        {
            get { return this.label; }
        }
        public global::Geometry.Point3D End
        {
            get { return this.end; }
        }
        public bool IsEnabled
        {
            get { return this.isEnabled; }
        }
        /// <summary>
        /// The cached list itself is returned, so changes a caller makes to it are seen by every
        /// later reader.
        /// </summary>
        public List<GraphicsPath> Outlines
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
        /// Built from the mesh kind with BuildWallNodes on first read and cached the same way as
        /// Outlines.
        /// </summary>
        public List<global::Geometry.Point3D> Points
        {
            get
            {
                if (this.points == null) {
                    this.points = MeshPathBuilder.BuildWallNodes(this.Kind);
                }
                return this.points;
            }
        }
        public double Duration
        {
            get { return this.duration; }
        }
        public override string ToString()
        {
            return this.Label;
        }
    }
}
