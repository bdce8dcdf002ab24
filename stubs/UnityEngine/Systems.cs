// Stand-in for the Unity engine: no part of the game. Time, input, the log and the application.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        internal static float time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static bool quitRequested { get; internal set; }
        public static void Quit() => quitRequested = true;
    }

    public enum KeyCode { Space, Backspace, Escape }

    // The host presses buttons and keys by name for the next frame and holds axes.
    public static class Input
    {
        static readonly HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string[] joysticks = new string[0];

        public static float GetAxis(string name) => axes.GetValueOrDefault(name);
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static string[] GetJoystickNames() => joysticks;

        public static void Press(string name) => pressed.Add(name);
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetJoystickNames(params string[] names) => joysticks = names;

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            axes.Clear();
            joysticks = new string[0];
        }
    }
}
