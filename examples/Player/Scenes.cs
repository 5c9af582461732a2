/*
 * The scene table: what each engine scene holds (engine scenes are not written; this is the
 * host's part). Each scene has a camera tagged MainCamera and its scripts with the values the
 * scene would give them. Positions are GUI positions: the screen centre is (0, 0), its edges
 * are at -0.5 and 0.5.
 */
using UnityEngine;

static class Scenes
{
    public const string First = "IntoWow";

    /// <summary>
    /// Each entry is a builder stored under its scene name and is not run here; assigning through
    /// the indexer lets a second Fill replace entries instead of throwing.
    /// </summary>
    public static void Fill()
    {
        PlayerLoop.Scenes[First] = () =>
        {
            // Every builder makes the camera first, so it exists before any script is added.
            Camera();
            GameObject go = new GameObject("IntoWow");
            go.AddComponent<IntoWowScript>();
            // Both scripts share the one object named IntoWow.
            go.AddComponent<TeldatiaGCMScript>();
        };
        PlayerLoop.Scenes["Menu"] = () =>
        {
            Camera();
            Menu menu = new GameObject("Menu").AddComponent<Menu>();
            // Positions are screen fractions from the centre: (0, 0.27) on a 480-pixel-high screen
            // lies about 130 pixels above the centre.
            menu.m_posTitle = new Vector2(0, 0.27f);
            menu.m_posBest = new Vector2(-0.15f, 0);
            menu.m_posBestTime = new Vector2(0.15f, 0);
            menu.m_posBtnStart = new Vector2(0, -0.1f);
            menu.m_posBtnMoreGame = new Vector2(0, -0.2f);
            menu.m_posBtnHelp = new Vector2(0, -0.3f);
            menu.m_posBtnFacebook = new Vector2(0, -0.4f);
            // Near the top-right corner.
            menu.m_posBtnSpeaker = new Vector2(0.42f, 0.46f);
        };
        PlayerLoop.Scenes["MainGame"] = () =>
        {
            Camera();
            MainGame game = new GameObject("MainGame").AddComponent<MainGame>();
            game.m_posCounter1 = new Vector2(-0.25f, 0.45f);
            game.m_posCounter2 = new Vector2(0.25f, 0.45f);
            game.m_posTime = new Vector2(-0.2f, 0.45f);
            game.m_posCount = new Vector2(0.3f, 0.45f);
            game.m_posGameItem = new Vector2(0, 0.24f);
            game.m_posCard = new Vector2(0, 0.06f);
            game.m_posPrice = new Vector2(0.05f, 0.06f);
            game.m_posBGContent = new Vector2(0, 0.05f);
            game.m_posEnter = new Vector2(0, 0.01f);
            game.m_levelTotal = new int[] { 2, 2, 1 };
        };
        PlayerLoop.Scenes["Result"] = () =>
        {
            Camera();
            Result result = new GameObject("Result").AddComponent<Result>();
            result.m_posFinish = new Vector2(0, 0.4f);
            result.m_posCounter3 = new Vector2(0, 0.22f);
            result.m_posAccounts = new Vector2(-0.2f, 0.22f);
            result.m_posAccount = new Vector2(0.15f, 0.22f);
            result.m_posCounter1 = new Vector2(0, -0.01f);
            result.m_posBest = new Vector2(-0.25f, 0.03f);
            result.m_posBestTime = new Vector2(0.15f, 0.03f);
            result.m_posTime = new Vector2(-0.25f, -0.05f);
            result.m_posCurrentTime = new Vector2(0.15f, -0.05f);
            result.m_posBtnMenu = new Vector2(0, -0.3f);
        };
        PlayerLoop.Scenes["FacebookTest"] = () =>
        {
            Camera();
            GameObject go = new GameObject("FacebookTest");
            // The GUITexture is added before FacebookTest, so it is already on the object when the
            // script is added.
            go.AddComponent<GUITexture>();
            go.AddComponent<FacebookTest>();
        };
        PlayerLoop.Scenes["Test"] = () =>
        {
            Camera();
            new GameObject("Test").AddComponent<Test>();
        };
    }

    static void Camera()
    {
        GameObject go = new GameObject("Main Camera");
        // The MainCamera tag is what Camera.main looks up, and Program's tap and show commands
        // rely on it.
        go.tag = "MainCamera";
        // Program only lists objects whose z is above the camera's -500.
        go.transform.position = new Vector3(0, 0, -500);
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        // Screen.height is an int, so this halves with integer division: 480 gives 240, a view
        // from -240 to 240 at one world unit per pixel, and an odd 481 also gives 240.
        camera.orthographicSize = Screen.height / 2;
    }
}
