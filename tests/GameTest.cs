using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's game afresh at the main menu and drives it with the start's own
/// input lines, as a player would.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        Random.InitState(7);
        Scenes.Register();
        Engine.LoadFirst("MainMenu");
        Engine.Frame();
    }

    /// <summary>An input line of the start: "d 10", "lmb", "click Play", "wait 5", "scroll 1".</summary>
    protected static void Input(string line) => Program.Run(line);

    /// <summary>Clicks Play and waits until the play scene is built.</summary>
    protected static GameObject Play()
    {
        Input("click Play");
        Input("wait 3");
        return GameObject.FindWithTag("Player");
    }

    protected static T One<T>() => Engine.All<T>().Single();
}
