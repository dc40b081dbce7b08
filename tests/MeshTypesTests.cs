using eaba;
using Xunit;

namespace Tests
{
    public class MeshTypesTests
    {
        [Fact]
        public void CloneCanBeMovedAndRemappedWithoutChangingTheMesh()
        {
            var mesh = new Mesh();
            mesh.Points.Add(new ItemLayer("a", 1, 2, 3) { IsMirrored = true });
            mesh.Points.Add(new ItemLayer("b", 4, 5, 6));
            mesh.Edges.Add(new Edge("e", 1, -2) { IsMirrored = true });
            mesh.Cycles.Add(new Cycle("c", new[] { 1, 2 }));

            var copy = mesh.Clone();
            copy.Points[0] = new ItemLayer("", copy.Points[0][0] + 10, copy.Points[0][1], copy.Points[0][2]);
            copy.Edges[0].Points[1] = 1;
            copy.Cycles[0].Points[0] = 2;
            copy.Edges.RemoveAt(0);

            Assert.Equal(1.0, mesh.Points[0][0]);
            Assert.True(mesh.Points[0].IsMirrored);
            Assert.Equal(new[] { 1, -2 }, mesh.Edges[0].Points);
            Assert.Equal(new[] { 1, 2 }, mesh.Cycles[0].Points);
            Assert.Equal(mesh.Points[1].Position[2], copy.Points[1][2]);
        }
    }
}
