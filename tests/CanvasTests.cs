using System.Linq;
using Canvas;
using Xunit;

namespace Tests
{
    public class CanvasTests
    {
        [Fact]
        public void NodeBuilderBuildsATree()
        {
            var leaf = new NodeBuilder().WithName("leaf").Build();
            var builder = new NodeBuilder().WithName("root").SetMetadata("k", "1").SetMetadata("k", "2")
                .AddChild(leaf).AddChildren(new[] { new Node("other") });
            var root = builder.Build();
            builder.SetMetadata("k", "3");

            Assert.Equal("root", root.Name);
            // A key set again keeps its last value; later changes to the builder's metadata are not seen.
            Assert.Equal("2", root.Metadata["k"]);
            Assert.Equal(new[] { "leaf", "other" }, root.Children.Select(c => c.Name));
        }
    }
}
