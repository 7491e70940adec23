using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests : StandIns
{
    [Fact]
    public void ANewDeviceSignsInChoosesANicknameAndReachesTheLobby()
    {
        StartToLobby("Alice");
        Assert.Equal("Alice", GameObject.Find("Canvas/PanelLobby(Clone)/TxtName").GetComponent<Text>().text);
        Assert.Equal(GameStateCenter.GameState.enumGameState_InLobby, GameStateCenter.Instance.enumGameState);
    }
}
