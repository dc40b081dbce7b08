namespace BRASATRA.Plugin.AudienceAreas
{
    /// <summary>
    /// A triangle of an audience area, by its three corners.
    /// </summary>
    public struct Triangle
    {
        public Triangle(Vector3 a, Vector3 b, Vector3 c)
        {
            A = a;
            B = b;
            C = c;
        }

        public Vector3 A { get; }
        public Vector3 B { get; }
        public Vector3 C { get; }
    }
}
