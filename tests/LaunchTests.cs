using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void Launch_LoadsAppRegistersAndLogsIn()
    {
        var data = Game.Boot();
        Assert.True(Game.Until(() => OrgNetworkManager.isLogin));
        Assert.Equal(1, GameManager.openCount);
        Assert.True(Game.Find("Canvas/Pages/EnterPage").activeSelf);
    }
}
