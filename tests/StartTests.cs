using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartReachesTheMainMenuWithTheTablesAndProgressLoaded()
    {
        Harness.Start();
        Assert.True(Settings.isReadedData);
    }
}
