/*
 * The player: builds a scene (the first one unless named) and reads commands from standard input,
 * one a line: tap NAME, type TEXT, wait SECONDS, show, send OBJECT METHOD [ARG], back, quit.
 * Frames run 1/30 s apart; between commands no time passes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

static class Program
{
    /// <summary>The app's identity on the device: its bundle id and product name.</summary>
    const string BundleId = "com.teldatia.casher.zhtw.normal.norvetro";
    const string ProductName = "收銀達人";

    /// <summary>
    /// Fill must run before the name check because it fills PlayerLoop.Scenes; the method returns 2
    /// for an unknown scene, else 0.
    /// </summary>
    static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        com.unity3d.player.UnityPlayer.currentActivity = new android.app.Activity(BundleId, ProductName);
        Scenes.Fill();
        string scene = args.Length > 0 ? args[0] : Scenes.First;
        if (!PlayerLoop.Scenes.ContainsKey(scene))
        {
            Console.Error.WriteLine("No scene " + scene + "; the scenes: " + string.Join(", ", PlayerLoop.Scenes.Keys));
            return 2;
        }
        PlayerLoop.LoadScene(scene);
        // Half a second is 15 frames at 1/30 s, which lets the first scene run before any command
        // is read.
        Run(0.5f);
        string line;
        while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // Splitting into at most two parts keeps the argument whole: "type hello world" types
            // "hello world", and extra spaces before it are trimmed away.
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "tap": Tap(rest); break;
                case "type": GUI.Type(rest); Run(1); break;
                case "wait":
                    float seconds;
                    // Invariant culture makes "1.5" parse the same in every locale; "wait 0" still
                    // runs one frame, since Run(float) never runs fewer.
                    if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Run(seconds);
                    else Console.WriteLine("wait takes seconds, e.g. wait 1.5");
                    break;
                case "show": Show(); break;
                case "send":
                    // There are at most three parts, so ARG may hold spaces; a missing ARG is sent
                    // as an empty string.
                    string[] parts = rest.Split(new[] { ' ' }, 3);
                    if (parts.Length < 2) { Console.WriteLine("send takes OBJECT METHOD [ARG]"); break; }
                    PlayerLoop.UnitySendMessage(parts[0], parts[1], parts.Length > 2 ? parts[2] : string.Empty);
                    Run(1);
                    break;
                case "back": PlayerLoop.PressKey(KeyCode.Escape); Run(1); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("Commands: tap NAME, type TEXT, wait SECONDS, show, send OBJECT METHOD [ARG], back, quit"); break;
            }
        }
        PlayerLoop.Quit();
        return 0;
    }

    static void Run(int frames)
    {
        // Stops early when a frame requests a quit.
        for (int i = 0; i < frames && !PlayerLoop.QuitRequested; i++) PlayerLoop.Frame();
    }

    /// <summary>
    /// Seconds are rounded to whole frames: 1.5 s gives 45 frames, and 0.01 s rounds to 0 and is
    /// raised to 1.
    /// </summary>
    static void Run(float seconds) { Run(Math.Max(1, (int)Math.Round(seconds / UnityEngine.Time.FrameTime))); }

    /// <summary>A touch at the centre of the GUI control or object so named: whatever is in front gets it.</summary>
    static void Tap(string name)
    {
        // An exact text match wins; otherwise the first control whose text starts with the name is
        // taken, so "Sta" finds "Start".
        GUIControl control = GUI.Controls.FirstOrDefault(c => c.Text == name) ?? GUI.Controls.FirstOrDefault(c => c.Text.StartsWith(name));
        Vector2 point;
        // GUI rectangles measure y down from the top and screen points measure it up from the
        // bottom, so the control's centre y is flipped.
        if (control != null)
            point = new Vector2(control.Position.center.x, Screen.height - control.Position.center.y);
        else
        {
            // Among visible objects of that name, ones with a collider come first, then the
            // smallest z; the sort is stable, so remaining ties keep the front-first order of
            // Visible.
            GameObject target = Visible().Where(go => go.name == name)
                .OrderByDescending(go => go.GetComponent<Collider>() != null).ThenBy(go => go.transform.position.z).FirstOrDefault();
            if (target == null || Camera.main == null)
            {
                Console.WriteLine("Nothing named " + name + " on the screen.");
                return;
            }
            point = Camera.main.WorldToScreenPoint(target.transform.position);
        }
        PlayerLoop.Tap(point);
        Run(2);
    }

    /// <summary>Active objects that draw something and lie on the screen, front first.</summary>
    static IEnumerable<GameObject> Visible()
    {
        Camera camera = Camera.main;
        if (camera == null) return new GameObject[0];
        float cameraZ = camera.transform.position.z;
        // Nearest first: z ascending, then higher y, then lower x; an object must also be active,
        // described, beyond the camera's z and on screen.
        return PlayerLoop.Objects.Where(go => go.activeInHierarchy && Describe(go) != null && go.transform.position.z > cameraZ && OnScreen(go, camera))
            .OrderBy(go => go.transform.position.z).ThenByDescending(go => go.transform.position.y).ThenBy(go => go.transform.position.x);
    }

    static bool OnScreen(GameObject go, Camera camera)
    {
        // Objects with a MeshFilter are treated as quads whose half extents are half their local
        // scale; a quad with zero width or height counts as off screen.
        bool quad = go.GetComponent<MeshFilter>() != null;
        Vector3 half = quad ? go.transform.localScale / 2 : Vector3.zero;
        if (quad && (half.x == 0 || half.y == 0)) return false;
        Vector3 low = camera.WorldToScreenPoint(go.transform.position - half);
        Vector3 high = camera.WorldToScreenPoint(go.transform.position + half);
        // Other objects are tested by their position alone, with the screen edges included.
        if (!quad) return low.x >= 0 && low.x <= Screen.width && low.y >= 0 && low.y <= Screen.height;
        // A quad passes if its projected rectangle overlaps the screen at all; Max and Min keep
        // the test right whichever corner projects lower.
        return Math.Max(low.x, high.x) > 0 && Math.Min(low.x, high.x) < Screen.width && Math.Max(low.y, high.y) > 0 && Math.Min(low.y, high.y) < Screen.height;
    }

    /// <summary>What the object shows: its text, texture or particles; null when nothing.</summary>
    static string Describe(GameObject go)
    {
        TextMesh text = go.GetComponent<TextMesh>();
        // The first of text, GUI texture, particles or renderer texture decides, so a GUI texture
        // without a texture hides the object.
        if (text != null) return "text \"" + text.text + "\"";
        GUITexture guiTexture = go.GetComponent<GUITexture>();
        if (guiTexture != null) return guiTexture.texture == null ? null : "gui texture " + guiTexture.texture.name + " " + guiTexture.texture.width + "x" + guiTexture.texture.height;
        if (go.GetComponent<ParticleSystem>() != null) return "particles";
        Renderer renderer = go.GetComponent<Renderer>();
        if (renderer == null || !renderer.enabled || renderer.material == null || renderer.material.mainTexture == null) return null;
        return "texture " + renderer.material.mainTexture.name + (go.GetComponent<Collider>() != null ? ", button" : string.Empty);
    }

    static void Show()
    {
        Console.WriteLine("Screen (" + Application.loadedLevelName + ", " + Screen.width + "x" + Screen.height + "), front first:");
        foreach (GameObject go in Visible())
        {
            Vector3 p = go.transform.position;
            // The camera from Scenes sits at x = y = 0 with an orthographic size of half the
            // screen height, so a world unit is a pixel and these fractions run from -0.5 to 0.5.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0,-16} {1}  at ({2:0.00}, {3:0.00})",
                go.name, Describe(go), p.x / Screen.width, p.y / Screen.height));
        }
        foreach (GUIControl c in GUI.Controls)
            Console.WriteLine("  [" + c.Kind + "] " + c.Text + (c.Focused ? " (focused)" : string.Empty) + "  at " + c.Position);
        Console.WriteLine();
    }
}
