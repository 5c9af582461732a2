/*
 * Exercises the UI toolkit inside the test process: rect sizes from textures and UVs, atlas
 * lookups, toggles, texture animation, timed action playback, transitions, a routine runner and
 * resource helpers. Time moves only through Frames, and the traces below take one frame as 1/30 s,
 * as the TransitionWithTime test shows. Letters and Textures turn results into strings of letters
 * or texture indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static InProcess;

public class UIToolkitTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so Setup runs before each one.
    /// </summary>
    public UIToolkitTests() { Setup(); }

    static Material Mat() { return new Material(Shader.Find("Unlit/Transparent")); }

    // Corner order of the quad: upper-right, upper-left, lower-right, lower-left.
    static Vector2[] Quad(float xMin, float xMax, float yMin, float yMax)
    {
        return new[] { new Vector2(xMax, yMax), new Vector2(xMin, yMax), new Vector2(xMax, yMin), new Vector2(xMin, yMin) };
    }

    /// <summary>
    /// Separate textures let Array.IndexOf tell which one a material shows.
    /// </summary>
    static Texture2D[] Textures(int n) { return Enumerable.Range(0, n).Select(i => new Texture2D(8, 8)).ToArray(); }

    static List<Action> Letters(Action<string> add, int n = 3)
    {
        // Each action appends its letter, so a log such as ACCB lists the slots run, in order.
        return "ABC".Take(n).Select(c => (Action)(() => add(c.ToString()))).ToList();
    }

    [Fact]
    public void RectSizeIsTheTextureSizeTimesTheUVSpan()
    {
        Texture2D texture = new Texture2D(256, 128);
        // 256 × (0.75 − 0.25) = 128 and 128 × (1 − 0.5) = 64. The full-screen form without UVs
        // takes the whole texture.
        Assert.Equal(new Vector3(128, 64, 1), new UIRect(Mat(), texture, Quad(0.25f, 0.75f, 0.5f, 1), SCALE_RATIO.Fixed).LocalScale);
        Assert.Equal(new Vector3(256, 128, 1), new UIRect(Mat(), texture, SCALE_RATIO.FULLSCREEN).LocalScale);
    }

    [Fact]
    public void AtlasGivesSpriteUVsInQuadCornerOrderAndItsSize()
    {
        BlendTexture atlas = new BlendTexture("Textures/Unit/BtnNum");
        Vector2[] uv = atlas.GetUV("Btn5");
        Assert.Equal(Quad(0, 0.29296875f, 0.35546875f, 0.5703125f), uv);
        Assert.Equal(new Vector2(150, 110), atlas.GetScale("Btn5"));
        Assert.Equal(new Vector3(150, 110, 1), new UIRect(Mat(), atlas.GetTexture(), uv, SCALE_RATIO.Fixed).LocalScale);
    }

    [Fact]
    public void ToggleRectWrapsThroughItsUVsAndRefusesOutOfRangeStates()
    {
        List<Vector2[]> uvs = new List<Vector2[]> { Quad(0, 0.5f, 0, 1), Quad(0.5f, 1, 0, 1), Quad(0, 1, 0.5f, 1) };
        UIToggleRect rect = new UIToggleRect(Mat(), new Texture2D(64, 64), uvs, SCALE_RATIO.Fixed);
        // The size follows the first UV set: 64 × 0.5 = 32 wide and 64 × 1 = 64 high.
        Assert.Equal(new Vector3(32, 64, 1), rect.LocalScale);
        Assert.Equal(uvs[0], rect.UV);
        rect.ChangeState();
        Assert.Equal(uvs[1], rect.UV);
        rect.ChangeState();
        // Three changes from state 0 go to 1, to 2 and back to 0.
        rect.ChangeState();
        Assert.Equal(0, rect.CurrentState);
        Assert.Equal(uvs[0], rect.UV);

        // Both out-of-range values are reported and ignored, so the state stays 0.
        string log = Capture(() => { rect.CurrentState = 3; rect.CurrentState = -1; });
        Assert.Contains("out of the range", log);
        Assert.Equal(0, rect.CurrentState);
        rect.CurrentState = 2;
        Assert.Equal(uvs[2], rect.UV);
    }

    [Fact]
    public void ToggleButtonPressAdvancesTheStateAndRunsItsAction()
    {
        Texture2D[] textures = Textures(3);
        string ran = "", shown = "";
        UIToggleButton button = new UIToggleButton(Mat(), textures, Letters(s => ran += s), SCALE_RATIO.Fixed, "toggle");
        Assert.Same(textures[0], button.Material.mainTexture);

        // A mouse-up runs nothing unless a mouse-down came first.
        button.GO.SendMessage("OnMouseUp"); // no press began on it
        Assert.Equal("", ran);
        for (int i = 0; i < 3; i++)
        {
            button.GO.SendMessage("OnMouseDown");
            button.GO.SendMessage("OnMouseUp");
            shown += Array.IndexOf(textures, button.Material.mainTexture);
        }
        Assert.Equal("BCA", ran);
        // Each press moves to the next texture and runs the new state's action, so textures 1, 2,
        // 0 pair with B, C, A.
        Assert.Equal("120", shown);
    }

    [Fact]
    public void TextureAnimShowsEachTextureInTurnUntilItsLoopEnds()
    {
        Texture2D[] textures = Textures(3);
        UITextureAnim anim = new UITextureAnim(Mat(), textures, 0.06f, SCALE_RATIO.Fixed); // two frames a texture
        int stops = 0;
        anim.LoopTime = 1;
        anim.StopAction = () => stops++;
        anim.Play(1);
        string shown = "";
        for (int i = 0; i < 8; i++)
        {
            Frames(1);
            shown += Array.IndexOf(textures, anim.Material.mainTexture);
        }
        // 0.06 s is 1.8 frames, so each texture holds for two frames. Playback starts at texture
        // 1, wraps to 0 at the end of its one loop, stays there, and calls StopAction once.
        Assert.Equal("11220000", shown);
        Assert.Equal(1, stops);
    }

    /// <summary>
    /// Runs wait as a nested coroutine and then calls after, so the log shows when wait finished.
    /// </summary>
    static IEnumerator Then(IEnumerator wait, Action after)
    {
        yield return wait;
        after();
    }

    [Fact]
    public void ActionsRunOncePerStepInTheOrderArrayForTheLoopsAsked()
    {
        string log = "";
        ActionsForTime actions = new GameObject("actions").AddComponent<ActionsForTime>();
        actions.Init(Letters(s => log += s), 0.06f, new[] { 0, 2, 2, 1 }); // a step lasts two frames
        actions.LoopTime = 2;
        actions.StopAction = () => log += "|stop";
        actions.Play();
        actions.StartCoroutine(Then(actions.IsDone(), () => log += "|done"));
        Frames(15);
        // Two loops of four two-frame steps start on frames 1, 3 and so on up to 15. All eight
        // steps have run by now, but the stop has not.
        Assert.Equal("ACCBACCB", log);
        Frames(5);
        // StopAction runs before the IsDone routine ends.
        Assert.Equal("ACCBACCB|stop|done", log);
    }

    [Fact]
    public void DurationStopsPlaybackAndReplacesALoopCount()
    {
        string log = "";
        ActionsForTime actions = new GameObject("actions").AddComponent<ActionsForTime>();
        actions.Init(Letters(s => log += s, 2), 0.06f);
        actions.LoopTime = 1; // would stop after "AB"
        actions.Duration = 0.15f; // the last limit set applies: the fifth frame
        actions.StopAction = () => log += "|stop";
        actions.Play();
        Frames(10);
        // 0.15 s is 4.5 frames. Steps start on frames 1, 3 and 5, and the frame-5 step still runs
        // before the stop.
        Assert.Equal("ABA|stop", log);
    }

    [Fact]
    public void ActionsRunOnceAStepWhileTimeStandsStill()
    {
        string log = "";
        ActionsForTime actions = new GameObject("actions").AddComponent<ActionsForTime>();
        actions.Init(Letters(s => log += s), 0.06f);
        // Time.timeScale is global, so the finally block restores it for the other tests.
        Time.timeScale = 0;
        try
        {
            actions.Play();
            Frames(3);
            // With time stopped, the first step runs but no next step follows.
            Assert.Equal("A", log);
        }
        finally { Time.timeScale = 1; }
        Frames(3);
        Assert.Equal("AB", log);
    }

    [Fact]
    public void CurrentStateRunsTheOrderPositionsActionAtOnceWithoutPlaying()
    {
        string log = "";
        ActionsForTime actions = new GameObject("actions").AddComponent<ActionsForTime>();
        actions.Init(Letters(s => log += s), 0.06f, new[] { 2, 0, 1, 1 }); // longer than the action list
        actions.CurrentState = 1; // the order's entry: slot 0
        // Position 3 of the order holds 1, so B runs at once.
        actions.CurrentState = 3;
        string warning = Capture(() => actions.CurrentState = 4); // beyond the order array
        Frames(3);
        Assert.Equal("AB", log);
        Assert.Contains("out of the range", warning);
        actions.Play(); // from order position 3: slot 1
        Frames(1);
        Assert.Equal("ABB", log);
    }

    [Fact]
    public void TransitionWithDurationPassesRatesPastOneThenStops()
    {
        List<float> rates = new List<float>();
        int stops = 0;
        TransitionWithDuration fade = new GameObject("fade").AddComponent<TransitionWithDuration>();
        // Each rate is elapsed time over duration: 1/30 ÷ 0.08 ≈ 0.417, then 0.833, then 1.25.
        // That third rate is the first one past 1, and the transition stops after it.
        fade.Init(rates.Add, 0.08f);
        fade.StopAction = () => stops++;
        fade.Play();
        Frames(6);
        Assert.Equal(new[] { 0.417, 0.833, 1.25 }, rates.Select(r => Math.Round(r, 3)));
        Assert.Equal(1, stops);

        // A zero or negative duration leaves the transition uninitialised, so Play reports this
        // and the callback is not called.
        foreach (float duration in new[] { 0f, -1f })
        {
            bool called = false;
            TransitionWithDuration rejected = new GameObject("rejected").AddComponent<TransitionWithDuration>();
            rejected.Init(r => called = true, duration);
            string log = Capture(() => { rejected.Play(); Frames(2); });
            Assert.False(called);
            Assert.Contains("no call init() yet", log);
        }
    }

    [Fact]
    public void TransitionWithTimePassesElapsedSecondsUntilStopped()
    {
        List<float> times = new List<float>();
        TransitionWithTime clock = new GameObject("clock").AddComponent<TransitionWithTime>();
        clock.Init(times.Add);
        clock.Play();
        Frames(3);
        clock.Stop();
        Frames(2);
        clock.Play(); // starts again from zero
        Frames(1);
        // Frames while stopped add nothing, and the second Play reports 1/30 s again.
        Assert.Equal(new double[] { 1, 2, 3, 1 }, times.Select(t => Math.Round(t * 30)));
    }

    static IEnumerator Steps(Action<string> add)
    {
        // Adds 1 on its first step, then waits frame by frame until the scene is loaded before
        // adding 2.
        add("1");
        while (Application.loadedLevelName != "InProcessScene") yield return null;
        add("2");
    }

    [Fact]
    public void ThreadStartsAQueuedRoutineNextFrameAndKeepsItAcrossASceneLoad()
    {
        // Registers how InProcessScene is built, so LoadLevel has that scene to load.
        PlayerLoop.Scenes["InProcessScene"] = NewCamera;
        string log = "";
        TeldatiaTrhead.Start(Steps(s => log += s));
        // Start only queues the routine, and nothing runs until a frame passes.
        Assert.Equal("", log);
        Application.LoadLevel("InProcessScene");
        Frames(1);
        // After one frame the routine has begun and the load has finished. The routine survives
        // the load and ends on the next frame.
        Assert.Equal("1", log);
        Assert.Equal("InProcessScene", Application.loadedLevelName);
        Frames(1);
        Assert.Equal("12", log);
    }

    [Fact]
    public void ResoureUtilityFillsOnlyWhatIsMissing()
    {
        Texture2D mine = new Texture2D(2, 2), kept = mine, loaded = null, missing = null;
        ResoureUtility.CheckLoad(ref kept, "Textures/Unit/White");
        ResoureUtility.CheckLoad(ref loaded, "Textures/Unit/White");
        string warning = Capture(() => ResoureUtility.CheckLoad(ref missing, "Textures/NoSuch"));
        // CheckLoad leaves a set reference alone and loads a null one. On a failed load it prints
        // a warning and leaves the reference null.
        Assert.Same(mine, kept);
        Assert.Same(Resources.Load("Textures/Unit/White"), loaded);
        Assert.Null(missing);
        Assert.Contains("Load the resource(Textures/NoSuch) error.", warning);

        GameObject go = new GameObject("utility");
        BoxCollider first = null, second = null;
        ResoureUtility.CheckAddComponent(go, ref first);
        ResoureUtility.CheckAddComponent(go, ref second);
        Assert.NotNull(first);
        // The second call yields the same collider instead of adding another.
        Assert.Same(first, second);

        int made = 0;
        Func<GameObject> make = () => { made++; return new GameObject("made"); };
        GameObject live = go, gone = new GameObject("gone"), none = null;
        GameObject.DestroyImmediate(gone);
        ResoureUtility.CheckObject(make, ref live);
        ResoureUtility.CheckObject(make, ref gone); // a destroyed object counts as missing
        ResoureUtility.CheckObject(make, ref none);
        Assert.Same(go, live);
        // make runs for the destroyed reference and the null reference, but not for the live one.
        Assert.Equal(2, made);
        Assert.Equal("made", gone.name);
    }
}
