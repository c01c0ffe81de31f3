using Xunit;

namespace Fish.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ShippedConfigBundleHoldsEveryTableTheLoadersRead()
        {
            Config.Init();

            foreach (string table in new[] { "ct_fish_type", "ct_fish_path", "ct_fish_track" })
            {
                Assert.NotNull(Asset.LoadText(table));
            }
        }
    }
}
