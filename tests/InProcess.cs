/*
 * Prepares the test process once with a private temporary settings file, the current activity and
 * the GUI scale, and makes sure a main camera exists. Frames advances the player loop, and Capture
 * records console output.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>The engine stand-in run inside the test process.</summary>
static class InProcess
{
    static bool s_ready;

    public static void Setup()
    {
        if (!s_ready)
        {
            s_ready = true;
            // Each process gets its own file name, so separate runs do not share stored settings.
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "inprocess-prefs-" + Guid.NewGuid().ToString("N") + ".txt"));
            com.unity3d.player.UnityPlayer.currentActivity = new android.app.Activity("com.teldatia.casher.zhtw.normal.norvetro", "收銀達人");
            GUIUtility.SetScaleRate(new Vector2(Screen.width, Screen.height));
        }
        // This check sits outside the once-only block and runs on every call, so each test starts
        // with a main camera.
        if (Camera.main == null) NewCamera();
    }

    public static void NewCamera()
    {
        GameObject go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -500);
        // Half the screen height as the orthographic size makes one world unit equal one pixel.
        go.AddComponent<Camera>().orthographicSize = Screen.height / 2;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) PlayerLoop.Frame();
    }

    public static string Capture(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        // The finally block restores the console even when the action throws.
        try { action(); }
        finally { Console.SetOut(old); }
        return writer.ToString();
    }
}
