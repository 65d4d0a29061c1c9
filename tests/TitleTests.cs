using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class TitleTests
    {
        [Fact]
        public void TitleIntroShowsTheMainMenu()
        {
            Commands.Start();
            Commands.Run("wait 6");
            Assert.Contains("Main Menu", Commands.Run("show"));
        }
    }
}
