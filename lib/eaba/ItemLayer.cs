namespace eaba
{
    /// <summary>
    /// A named corner point of a mesh. The sign of a point id in an <see cref="Edge"/> or a
    /// <see cref="Cycle"/> mirrors the point's x coordinate; a mirrored point stands under both signs.
    /// </summary>
    public class ItemLayer
    {
        public ItemLayer(string name, double x, double y, double z)
        {
            Name = name;
            Position = new s3.Point3D(x, y, z);
        }

        public string Name { get; }

        public s3.Point3D Position { get; }

        public bool IsMirrored { get; set; }

        public double this[int index] => Position[index];
    }
}
