using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine is one world in static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts an empty world with the example's scenes and its own save folder, and
/// fails if a script threw.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
        Host.Reset();
        Scenes.Register();
    }

    public virtual void Dispose()
    {
        if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
        Assert.Empty(Host.Errors);
    }

    protected static GameController GC => GameController.gameVariables;
    protected static GameObject Hero => GameController.gameVariables.player;
    protected static GameObject Find(string name) => Scenes.Find(name);

    /// <summary>Runs frames as the example does, the menu's EventSystem switched on once it has faded in.</summary>
    protected static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++) { Host.Frame(); Scenes.Tick(); }
    }

    protected static void Press(string name, float thenSeconds = 0.1f)
    {
        Host.Press(name);
        Run(thenSeconds);
    }

    /// <summary>The level as a new game reaches it: menu, intro, level, the hero spawned after 5 s.</summary>
    protected static GameObject NewLevel()
    {
        Host.Load(3);
        Host.Load(4);
        Host.Load(1);
        Run(5.1f);
        return Hero;
    }

    /// <summary>Walks the hero with the Horizontal axis until it reaches x.</summary>
    protected static void WalkTo(float x)
    {
        float dir = Math.Sign(x - Hero.transform.position.x);
        Host.SetAxis("Horizontal", dir);
        for (int i = 0; i < 6000 && Math.Sign(x - Hero.transform.position.x) == dir && Hero.activeSelf; i++) Run(1 / 60f);
        Host.SetAxis("Horizontal", 0);
        Run(0.1f);
    }
}
