/*
 * Checks that after Play.Start the main menu is missing from the shown output at first.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class TitleTests
    {
        [Fact]
        public void TitleIntroShowsTheMainMenu()
        {
            Play.Start();
            Assert.DoesNotContain("Main Menu", Play.Run("show"));
            // Passing "wait 6" before "show" in the same Run call makes the menu appear.
            Assert.Contains("Main Menu", Play.Run("wait 6", "show"));
        }
    }
}
