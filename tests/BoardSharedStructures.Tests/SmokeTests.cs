using Xunit;

namespace BoardSharedStructures.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void LibraryLoads()
        {
            Assert.NotNull(typeof(BoardUtilities.LayoutStatus).Assembly);
        }
    }
}
