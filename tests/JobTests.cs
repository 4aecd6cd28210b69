using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void Start_ShowsMainMenuWithFloorHidden()
    {
        Scene scene = TestScene.Start();
        Assert.Equal(MenuStates.States.MainMenu, MenuStates.curMenuState);
        Assert.False(GameObject.Find("FloorSegment0") != null);
        Assert.Empty(Host.Exceptions);
    }
}
