using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void NewGameLeadsThroughTheIntroToTheHeroAtNewGameSpawn()
    {
        Host.Load(3);
        Run(3);
        Assert.Equal("Track0", GC.audioS.clip.name);
        Press("Submit", 3);
        Assert.Equal(4, Host.Scene);
        Assert.Equal("Track1", GC.audioS.clip.name);
        Run(50);
        Assert.True(Find("TextBox").activeSelf);
        for (int i = 0; i < 3; i++) Press("Submit", 0.5f);
        Run(5);
        Assert.True(Find("Portal1").activeSelf);
        Assert.False(Find("Goblin").activeSelf);
        Run(18);
        Assert.Equal(1, Host.Scene);
        Run(5.1f);
        Assert.NotNull(Hero);
        Assert.Equal(Find("NewGameSpawn").transform.position.x, Hero.transform.position.x, 2);
        Assert.Equal("Track2", GC.audioS.clip.name);
        Assert.Equal(GameController.GameProgress.NEWGAME, GC.gameProgress);
        Assert.Equal(GameController.GameState.PLAYING, GC.currentState);
    }
}
