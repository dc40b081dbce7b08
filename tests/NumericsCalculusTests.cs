using System.Linq.Expressions;
using Numerics.Calculus;
using Xunit;

namespace Tests
{
    public class NumericsCalculusTests
    {
        [Fact]
        public void Placeholder()
        {
            Assert.True(true);
        }
    }
}
