using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void StartButtonLeadsFromTitleToLobby()
    {
        var lobby = GameHost.ToLobby();
        Assert.Equal(eScene.Lobby, GameHost.App.CurrentScene);
        Assert.NotNull(GameHost.App.GameData);
    }
}
