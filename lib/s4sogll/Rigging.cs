namespace s4sogll
{
    /// <summary>
    /// What a line array hangs from: its frame; an empty frame until the system's frame is set.
    /// </summary>
    public class Rigging
    {
        public RiggingFrame Frame { get; set; } = new RiggingFrame("", new eaba.Mesh(), new RiggingPoint[0], new s3.Point3D());
    }
}
