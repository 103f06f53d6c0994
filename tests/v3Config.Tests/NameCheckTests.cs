using System.Collections.Generic;
using Xunit;

public class NameCheckTests
{
    [Fact]
    public void ConfigNamesMustBeNewAndStartWithALetter()
    {
        TextUtil.list_1 = new List<PageConfig> { PageConfig.CreateDefault() };
        TextUtil.class26_0 = TextUtil.list_1[0];
        using (var manager = new ConfigManagerControl())
        {
            manager.SetConfigList(TextUtil.list_1);

            Assert.False(manager.IsValidName(string.Empty));
            Assert.False(manager.IsValidName("Default"));
            Assert.False(manager.IsValidName("2nd"));
            Assert.True(manager.IsValidName("Metro 2"));
        }
    }
}
