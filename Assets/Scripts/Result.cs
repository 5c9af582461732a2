/*
 * Builds the result screen when the scene loads. It plays the game-over music, starts with the
 * door mask closed, lays down a black bar and places labels from one shared image sheet. It fills
 * in the best time, this run's time and the account count from RecordManager and GameManager, and
 * spawns an end particle effect. Positions work as in the menu: inspector offsets plus
 * ReviseHeight, read after SetResolution. The single menu button returns to the menu, flags it to
 * show its icon and pauses the music. The enums shared by both screens follow.
 */
using UnityEngine;

public class Result : MonoBehaviour
{

    public Vector2 m_posAccounts;
    public Vector2 m_posAccount;
    public Vector2 m_posFinish;
    public Vector2 m_posBest;
    public Vector2 m_posTime;
    public Vector2 m_posBestTime;
    public Vector2 m_posCurrentTime;
    public Vector2 m_posCounter1;
    public Vector2 m_posCounter3;
    public Vector2 m_posBtnMenu;

    //加廣告的物件
    private Vector2 PosAccounts { get { return GameManager.Instance.ReviseHeight + m_posAccounts; } }
    private Vector2 PosAccount { get { return GameManager.Instance.ReviseHeight + m_posAccount; } }
    private Vector2 PosFinish { get { return GameManager.Instance.ReviseHeight + m_posFinish; } }
    private Vector2 PosBest { get { return GameManager.Instance.ReviseHeight + m_posBest; } }
    private Vector2 PosTime { get { return GameManager.Instance.ReviseHeight + m_posTime; } }
    private Vector2 PosBestTime { get { return GameManager.Instance.ReviseHeight + m_posBestTime; } }
    private Vector2 PosCurrentTime { get { return GameManager.Instance.ReviseHeight + m_posCurrentTime; } }
    private Vector2 PosCounter1 { get { return GameManager.Instance.ReviseHeight + m_posCounter1; } }
    private Vector2 PosCounter3 { get { return GameManager.Instance.ReviseHeight + m_posCounter3; } }
    private Vector2 PosBtnMenu { get { return GameManager.Instance.ReviseHeight + m_posBtnMenu; } }

    //讀取材質
    private BlendTexture m_blendImgResultUnit;
    /// <summary>
    /// Created on the first CreateUnit call; every unit and the menu button share this sheet.
    /// </summary>
    private BlendTexture BlendImgResultUnit
    {
        get
        {
            if (m_blendImgResultUnit == null)
                return m_blendImgResultUnit = new BlendTexture(GUIManager.Instance.PathImgResultUnitLocal);
            return m_blendImgResultUnit;
        }
    }

    private void Start()
    {
        // SetResolution runs before InitGUI because the sizes and positions below depend on it.
        GameManager.Instance.SetResolution();
        TeldatiaSoundManager.Instance.PlayBGM(SoundManager.Instance.GameOver);
        InitGUI();
    }

    void InitGUI()
    {
        // Unlike the menu, this screen starts with the door mask closed.
        Masking.Instance.DoorCloseState();
        CreateBlack();

        CreateUnit(PosAccounts, "Accounts");
        CreateUnit(PosFinish, "Finish");
        CreateUnit(PosBest, "BestTime");
        CreateUnit(PosTime, "Time");

        CreateUnit(PosCounter3, "Counter3");
        CreateUnit(PosCounter1, "Counter1");

        UIText BestTime = CreateText(FONT_STYLE.Endless, 5, PosBestTime, "BestTime");
        UIText CurrentTime = CreateText(FONT_STYLE.Endless, 5, PosCurrentTime, "CurrentTime");
        UIText Account = CreateText(FONT_STYLE.Lucon, 6, PosAccount, "Account");


        // Best time comes from the top saved record and the current time from
        // GameManager.CurrentTime, both formatted by SecondsToStopwatch.
        BestTime.Text = GameManager.Instance.SecondsToStopwatch(RecordManager.Instance.GetTop(1));
        CurrentTime.Text = GameManager.Instance.SecondsToStopwatch(GameManager.Instance.CurrentTime);
        Account.Text = GameManager.Instance.CurrentAccount.ToString();

        UIButton btnMenu = CreateButton(PosBtnMenu, "BtnMenu");
        // Setting iconOn here makes Menu.Start call SetIcon when the menu scene loads.
        btnMenu.OnMouse.UpEvent += () =>
                    {
                        GameManager.Instance.ChangeScene(SCENE_NAME.Menu);
                        GameManager.Instance.iconOn = true;
                        TeldatiaSoundManager.Instance.PauseBGM();
                    };

        CreateEndParticle();
    }



    //材質創造
    private UIText CreateText(FONT_STYLE iFontStyle, float iFontSize, Vector2 iGUIPosition, string iName = "new custom text")
    {
        // Text goes on L7 while units and the button go on L6, so the text layer differs from the
        // images behind it.
        return GUIManager.Instance.CreateCustomText(iFontStyle, iFontSize, iGUIPosition, LAYER_Z.L7, iName);
    }

    //圖片材質創造
    private UIRect CreateUnit(Vector2 iGUIPosition, string iName = "new rect")
    {
        return GUIManager.Instance.CreateRectTransparent(BlendImgResultUnit, iGUIPosition, LAYER_Z.L6, iName);
    }

    //圖片按鈕創造
    private UIButton CreateButton(Vector2 iGUIPosition, string iName = "new button")
    {
        return GUIManager.Instance.CreateButton(BlendImgResultUnit, iGUIPosition, LAYER_Z.L6, iName);
    }

    //黑幕
    private UIRect CreateBlack()
    {
        // Full width and ADHeight tall, centred at y = 0.5 minus half of ADGuiHeight; for example,
        // an ADGuiHeight of 0.1 puts the centre at 0.45.
        return GUIManager.Instance.CreateRectUnlitByPath(GUIManager.Instance.PathImgBlack,
            new Vector2(GameManager.Instance.Width, GameManager.Instance.ADHeight), new Vector2(0, 0.5f - GameManager.Instance.ADGuiHeight / 2), LAYER_Z.Camera, "Black");
    }

    //Pscat效果
    private GameObject CreateEndParticle()
    {
        // The effect is placed at GUI position (0, 0.5) at depth 0 and rotated 90 degrees about X.
        Vector3 vPos = GUIUtility.TransformPositionGUIToReal(Vector2.up * 0.5f, 0);
        GameObject vPrefab = Instantiate(Resources.Load(GUIManager.Instance.PathPrefabEndParticle), vPos, Quaternion.identity) as GameObject;
        vPrefab.transform.Rotate(90, 0, 0);

        ParticleSystem vPs = vPrefab.GetComponent<ParticleSystem>();
        // Size, lifetime and speed scale linearly with camera size divided by 233. At a camera
        // size of 233 they come to 40, 5 and 250; at 466 they double to 80, 10 and 500.
        vPs.startSize = GameManager.Instance.GetCameraSize() / 233 * 40;
        vPs.startLifetime = GameManager.Instance.GetCameraSize() / 233 * 5;
        vPs.startSpeed = GameManager.Instance.GetCameraSize() / 233 * 250;

        return vPrefab;
    }

}
public enum COLOR_STYLE
{
    GrayTransparent,
    WhiteTransparent,
    Orange,
    Gray,
}

public enum FONT_STYLE
{
    Endless,
    Lucon,
}

public enum LANGUAGE
{
    Defaul,
    Chinese_Trandition,
    Chinese_Simple,

}

/// <summary>
/// Values are cast to int and assigned to LayerZ, as CreateHelp does with L3, so the numbers
/// matter, not the order of declaration.
/// </summary>
public enum LAYER_Z
{
    BG = 0,
    L1 = -1,
    L2 = -2,
    L3 = -3,
    L4 = -4,
    L5 = -5,
    L6 = -6,
    L7 = -7,
    Camera = -499,
    Faraway = 999,

}

public enum MATERIAL_STYLE
{
    Unlit,
    Color,
    Transparent

}

public enum SCALE_RATIO
{
    Width,
    Height,
    Screen,
    Holding,
    FULLSCREEN,
    Fixed,
    NonFixed,
}

public enum SCENE_NAME
{
    Menu,
    MainGame,
    GameOver,
    Result,
}

public enum SOUND_STYLE
{
    GameStart,
    Background,
    Button,
    BtnNum,
    Yes,
    No,
    GameOver,
}

/// <summary>
/// Member names are joined into UV keys, as in "Speaker" + TURN.Off giving "SpeakerOff", so
/// renaming one changes the image the speaker looks up.
/// </summary>
public enum TURN
{
    Off,
    On,

}
