using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

// The engine's scene is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game on a fresh scene that the start builds, pressing input as a player would.</summary>
public abstract class Play
{
    protected readonly GameScene scene;

    protected Play()
    {
        EngineHost.Clear();
        scene = GameScene.Build();
    }

    protected GameManager Manager => scene.manager;
    protected PlayerShip Ship => Manager.player.playerShip;
    protected TextMeshPro Message => Manager.message.GetComponent<TextMeshPro>();
    protected int Lives => Enumerable.Range(0, 3).Count(i => Manager.playerLives.transform.GetChild(i).gameObject.activeSelf);
    protected static Mine[] Mines => Found<Mine>("Mine");
    protected static GameObject[] Seeds => GameObject.FindGameObjectsWithTag("Seed");

    protected static T[] Found<T>(string tag = "Untagged") =>
        GameObject.FindGameObjectsWithTag(tag).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

    protected static void Run(int frames, params string[] press)
    {
        foreach (var token in press)
            Program.Press(token);
        for (int i = 0; i < frames; i++)
            EngineHost.RunFrame(1 / 60f);
    }

    protected static int RunUntil(Func<bool> done, int most = 1200)
    {
        int frames = 0;
        for (; frames < most && !done(); frames++)
            Run(1);
        Assert.True(done());
        return frames;
    }

    // Fire1 on the title, then until the mines are seeded and the ship is shown.
    protected void StartGame()
    {
        Run(1, "Fire1");
        RunUntil(() => Manager.player.gameObject.activeSelf);
    }

    // The level of this index starts after the first, as the game starts a level.
    protected void StartLevel(int level)
    {
        StartGame();
        typeof(GameManager).GetField("currentLevel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Manager, level);
        typeof(GameManager).GetMethod("StartLevel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Manager, null);
        RunUntil(() => Manager.player.gameObject.activeSelf);
    }

    // Fire1, and the bullet put on the mine instead of aimed.
    protected void Hit(Mine mine)
    {
        Run(1, "Fire1");
        Manager.bullets.GetChild(Manager.bullets.childCount - 1).position = mine.transform.position;
        Run(1);
    }

    // Once the four mines have hatched, hits mines until the level is cleared; each kill with the
    // points that it scored.
    protected List<(int type, int scale, int points)> ClearLevel()
    {
        RunUntil(() => Mines.Length == 4);
        var kills = new List<(int, int, int)>();
        int score = int.Parse(Manager.scoreText.text);
        Manager.mines.MineDestroyedEvent += (type, scale) =>
        {
            kills.Add((type, scale, int.Parse(Manager.scoreText.text) - score));
            score = int.Parse(Manager.scoreText.text);
        };
        for (int i = 0; i < 1000 && !Manager.levelDoneParticles.IsAlive(); i++)
            if (Mines.Length > 0)
                Hit(Mines[0]);
            else
                Run(1);
        Assert.True(Manager.levelDoneParticles.IsAlive());
        return kills;
    }
}
