/*
 * Stand-in for the engine's runtime services: Time (a fixed 1/30 s frame), Input (a phone's
 * touches and the Back key, fed by the host through PlayerLoop), IMGUI (GUI.Button and
 * GUI.TextField, answering touches), Application, Debug (printed to standard output), WWW (no
 * network here: graph.facebook.com is answered by the Facebook stand-in) and AudioSource, which
 * prints what it plays unless muted.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameTime = 1f / 30f;
        public static float timeScale = 1;
        public static float deltaTime { get { return FrameTime * timeScale; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        internal static KeyCode keysDown;

        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && keysDown == key; }
    }

    /// <summary>A control drawn in the last OnGUI pass, as the host sees it.</summary>
    public sealed class GUIControl
    {
        public string Kind;
        public string Text;
        public Rect Position;
        public bool Focused;
    }

    /// <summary>
    /// Immediate-mode GUI in GUI space (origin top left). A button is pressed when a touch ends
    /// inside it; a text field takes focus the same way and then takes the typed text.
    /// </summary>
    public static class GUI
    {
        internal static MonoBehaviour owner;
        static readonly List<GUIControl> s_controls = new List<GUIControl>();
        static List<GUIControl> s_drawn = new List<GUIControl>();
        static object s_focusOwner;
        static int s_focusIndex = -1;
        static int s_fieldIndex;
        static string s_typed;

        public static IList<GUIControl> Controls { get { return s_drawn.AsReadOnly(); } }

        /// <summary>Text typed on the keyboard: it replaces the focused field's text on the next frame.</summary>
        public static void Type(string text) { s_typed = text; }

        internal static void BeginFrame() { s_controls.Clear(); s_fieldIndex = 0; }
        internal static void EndFrame() { s_drawn = new List<GUIControl>(s_controls); s_typed = null; }

        static bool TouchEndsIn(Rect position)
        {
            foreach (Touch t in Input.current)
                if (t.phase == TouchPhase.Ended && position.Contains(new Vector2(t.position.x, Screen.height - t.position.y))) return true;
            return false;
        }

        public static bool Button(Rect position, string text)
        {
            s_controls.Add(new GUIControl { Kind = "button", Text = text, Position = position });
            return TouchEndsIn(position);
        }

        public static string TextField(Rect position, string text)
        {
            int index = s_fieldIndex++;
            if (TouchEndsIn(position)) { s_focusOwner = owner; s_focusIndex = index; }
            bool focused = ReferenceEquals(s_focusOwner, owner) && s_focusIndex == index;
            if (focused && s_typed != null) text = s_typed;
            s_controls.Add(new GUIControl { Kind = "field", Text = text, Position = position, Focused = focused });
            return text;
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get { return PlayerLoop.LoadedLevel; } }
        public static void LoadLevel(string name) { PlayerLoop.RequestLoad(name); }
        public static void OpenURL(string url) { Console.WriteLine("[Application] OpenURL " + url); }
        public static void Quit()
        {
            Console.WriteLine("[Application] Quit");
            PlayerLoop.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    /// <summary>Answers at once; a coroutine yielding it goes on the next frame.</summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            string text = string.Empty;
            Texture2D texture = null;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.Host == "graph.facebook.com")
                error = Prime31.FacebookGraph.Answer(url, out text, out texture);
            else
                error = "Couldn't resolve host " + (uri == null ? url : uri.Host) + " (no network here)";
            this.text = text ?? string.Empty;
            this.texture = texture;
            isDone = true;
        }

        public string url { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }
        public Texture2D texture { get; private set; }
        public bool isDone { get; private set; }
        public void Dispose() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (clip != null && !mute) Console.WriteLine("[Audio] plays " + clip.name + (loop ? " (loop)" : string.Empty));
        }
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null && !mute) Console.WriteLine("[Audio] plays " + oneShot.name);
        }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; time = 0; }
    }
}
