using System;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the start's scenes with PlayerPrefs in a temporary file and a seeded Random, drives them
/// with the typed commands and reads what the game shows or stores.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".prefs");

    protected GameTest()
    {
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
    }

    protected void Boot(int seed = 1)
    {
        Launcher.Boot(prefs, seed);
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
            Launcher.Execute(command);
    }

    protected string Log => output.ToString();

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;

    protected static GameManager Game => GameManager.Instance;

    protected static PlayerController Player => GameManager.Instance.playerController;

    /// <summary>
    /// Boots, presses the menu buttons given, then plays the mode until the round is on.
    /// </summary>
    protected void StartRound(string modeButton, params string[] menu)
    {
        Boot();
        Do(menu);
        Do("press " + modeButton, "press PlayButton", "wait 4.5");
    }

    /// <summary>
    /// Puts a fighter at a place, stopping the tween that moves it, and runs a frame so the physics
    /// sees it there before it moves on.
    /// </summary>
    protected void Put(Component fighter, Vector3 position)
    {
        fighter.transform.DOKill();
        fighter.transform.position = position;
        Do("wait 0.03");
    }

    protected static OpponentController Opponent(int index) => GameManager.Instance.oppManager.opponentsParent.GetChild(index).GetComponent<OpponentController>();
}
