/*
 * Polls the Windows media keys each frame and acts on them: play/pause toggles the global audio
 * volume between full and silent, and Escape quits the application. Space, Backspace, next and
 * previous are detected, but they only end the frame early.
 */
using System.Runtime.InteropServices;
using System;
using UnityEngine;

public static class MediaKeys
{
    /// <summary>
    /// Imports the Win32 key-state function from User32, so this only works on Windows.
    /// </summary>
    [DllImport("User32.dll")]
    public static extern short GetAsyncKeyState(int vKey);

    static readonly int VK_MEDIA_NEXT_TRACK = 0xB0; //media next
    static readonly int VK_MEDIA_PREV_TRACK = 0xB1; //media pre
    static readonly int VK_MEDIA_PLAY_PAUSE = 0xB3; //media play pause
    public enum ButtonType
    {
        None,
        Previous,
        Next,
        Pause
    }

    /// <summary>
    /// Checks next, previous and play/pause in that order and returns the first match. A key counts
    /// only when the low byte of its returned state is exactly 1.
    /// </summary>
    public static ButtonType GetPressedButton()
    {
        if (BitConverter.GetBytes(GetAsyncKeyState(VK_MEDIA_NEXT_TRACK))[0] == 1)
            return ButtonType.Next;
        if (BitConverter.GetBytes(GetAsyncKeyState(VK_MEDIA_PREV_TRACK))[0] == 1)
            return ButtonType.Previous;
        if (BitConverter.GetBytes(GetAsyncKeyState(VK_MEDIA_PLAY_PAUSE))[0] == 1)
            return ButtonType.Pause;
        return ButtonType.None;
    }
}

public class DirectorScript : MonoBehaviour
{
    float audioVolume = 1;
    void Start()
    {
        
    }

    void Update()
    {
        var playbackButton = MediaKeys.GetPressedButton();
        // Any of these inputs returns before the pause and Escape checks, so they take priority
        // over both in the same frame.
        var input = Input.GetKeyDown(KeyCode.Space) || (playbackButton == MediaKeys.ButtonType.Next) ||
            Input.GetKeyDown(KeyCode.Backspace) || (playbackButton == MediaKeys.ButtonType.Previous);
        if (input)
            return;
        if (playbackButton == MediaKeys.ButtonType.Pause)
        {
            // Flips between 1 and 0: starting at 1, the first pause gives 0 and the next gives 1
            // again.
            audioVolume = 1 - audioVolume;
            AudioListener.volume = audioVolume;
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
