using System.Collections.Generic;

namespace eaba
{
    /// <summary>
    /// The splay angles a GLL line-array system allows between two box types in a frame: the frame (Name, the frame
    /// key), the upper box type (Source), the lower one (Target) and the angles in degrees, each with its label.
    /// </summary>
    public class SplayTable : uupg
    {
        public SplayTable(string frameName, string source, string target, IList<SplayAngle> angles)
        {
            Name = frameName;
            Source = source;
            Target = target;
            Angles = angles;
        }

        public string Source { get; }

        public string Target { get; }

        public IList<SplayAngle> Angles { get; }
    }
}
