/*
 * Runs the game from text. The arguments name the joysticks, and each input line gives a frame
 * count followed by NAME=VALUE axis settings and tokens to press. The axes hold for that line's
 * frames and then return to 0, and the tokens are pressed before the first of those frames. Each
 * frame advances 1/60 second, and one status line follows each input line. The loop ends at the
 * end of input or on a quit request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. Arguments are the connected joysticks' names; each input
/// line is "FRAMES [TOKEN ...]", and after it one status line tells what the screen shows.
/// </summary>
public static class Program
{
    [DllImport("User32.dll")]
    static extern void SetAsyncKeyState(int vKey, short state);

    static readonly Dictionary<string, int> mediaKeys = new Dictionary<string, int> { ["Next"] = 0xB0, ["Previous"] = 0xB1, ["PlayPause"] = 0xB3 };

    public static void Main(string[] args)
    {
        Input.SetJoystickNames(args);
        var scene = GameScene.Build();
        int frame = 0;
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines that do not start with an integer are skipped without a status
            // line.
            if (words.Length == 0 || !int.TryParse(words[0], out int frames))
                continue;
            // For "30 Turn=0.5 Jump", Turn is 0.5 for 30 frames and Jump is pressed once. A value
            // that does not parse in the invariant culture throws.
            var axes = words.Skip(1).Where(w => w.Contains('=')).Select(w => w.Split('=')).ToList();
            foreach (var axis in axes)
                Input.SetAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
            foreach (var token in words.Skip(1).Where(w => !w.Contains('=')))
                Press(token);
            for (int i = 0; i < frames && !Application.quitRequested; i++, frame++)
                EngineHost.RunFrame(1 / 60f);
            foreach (var axis in axes)
                Input.SetAxis(axis[0], 0);
            Console.WriteLine(Status(scene, frame));
        }
    }

    /// <summary>Presses a button, a key or a media key for the next frame.</summary>
    public static void Press(string token)
    {
        if (mediaKeys.TryGetValue(token, out int key))
            SetAsyncKeyState(key, 1);
        else
            Input.Press(token);
    }

    static string Status(GameScene scene, int frame)
    {
        var m = scene.manager;
        var message = m.message.GetComponent<TMPro.TextMeshPro>();
        var ship = m.player.playerShip.transform.position;
        int lives = Enumerable.Range(0, m.playerLives.transform.childCount).Count(i => m.playerLives.transform.GetChild(i).gameObject.activeSelf);
        return string.Format(CultureInfo.InvariantCulture, "frame {0}: {1} score={2} lives={3} message={4} mines={5} seeds={6} ship=({7:0.00}, {8:0.00}) volume={9}",
            frame, m.titleScene.activeSelf ? "title" : "game", m.scoreText.text, lives, message.enabled ? $"\"{message.text}\"" : "-",
            GameObject.FindGameObjectsWithTag("Mine").Count(g => g.GetComponent<Mine>()), GameObject.FindGameObjectsWithTag("Seed").Length,
            ship.x, ship.y, AudioListener.volume);
    }
}
