/*
 * Builds the start menu when the scene starts: a background, title, best-time readout, four image
 * buttons, a sound toggle and a full-screen help overlay that stays hidden until asked for. Each
 * position is an inspector offset shifted by GameManager.ReviseHeight. The units, buttons and
 * speaker share one lazily loaded BlendTexture sheet. Button release events lead to the scene
 * change, help open and close, the more-games link or a social post, and the help overlay and
 * speaker also play a button sound on press. Start must run SetResolution before InitGUI so the
 * sizes and offsets read from GameManager are current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Raw inspector offsets. They are read only through the matching Pos properties below, which
    /// add GameManager.ReviseHeight to them.
    /// </summary>
    public Vector2 m_posBtnSpeaker;
    public Vector2 m_posBest;
    public Vector2 m_posBestTime;
    public Vector2 m_posTitle;
    public Vector2 m_posBtnStart;
    public Vector2 m_posBtnHelp;
    public Vector2 m_posBtnMoreGame;
    public Vector2 m_posBtnFacebook;

    //加廣告的物件
    private Vector2 PosBtnSpeaker{ get { return GameManager.Instance.ReviseHeight + m_posBtnSpeaker; } }
    /// <summary>
    /// Each property recomputes its sum on every read, so the value depends on ReviseHeight at the
    /// moment an element is created.
    /// </summary>
    private Vector2 PosBest { get { return GameManager.Instance.ReviseHeight + m_posBest; } }
    private Vector2 PosBestTime { get { return GameManager.Instance.ReviseHeight + m_posBestTime; } }
    private Vector2 PosTitle { get { return GameManager.Instance.ReviseHeight + m_posTitle; } }
    private Vector2 PosBtnStart { get { return GameManager.Instance.ReviseHeight + m_posBtnStart; } }
    private Vector2 PosBtnHelp { get { return GameManager.Instance.ReviseHeight + m_posBtnHelp; } }
    private Vector2 PosBtnMoreGame { get { return GameManager.Instance.ReviseHeight + m_posBtnMoreGame; } }
    private Vector2 PosBtnFacebook { get { return GameManager.Instance.ReviseHeight + m_posBtnFacebook; } }
    //變數
    private UIButton m_goHelp;

    //屬性
    UIButton GOHelp
    {
        get
        {
            // The first read builds the help overlay and later reads return the same instance, so
            // OpenHelp and CloseHelp always toggle one object.
            if (m_goHelp == null)
                return m_goHelp = CreateHelp();

            return m_goHelp;
        }
    }
    //Start
    private void Start()
    {
        // SetResolution runs first because InitGUI and the Pos properties read Width, Height and
        // ReviseHeight from GameManager.
        GameManager.Instance.SetResolution();
        InitGUI();

        // The icon is shown here only when iconOn is set; the result screen's menu button sets it
        // to true before coming back.
        if (GameManager.Instance.iconOn)  GameManager.Instance.SetIcon();
    }

    //initGUI
    void InitGUI()
    {
        // Resets the door mask to open so the menu is visible; ChangeSceneToMainGame sets the same
        // state again before animating.
        Masking.Instance.DoorOpenState();

        GUIManager.Instance.CreateBackground();
        CreateTitle();
        CreateUnit(PosBest, "Best");
        UIText BestTime = CreateText(FONT_STYLE.Endless, 4.5f, PosBestTime, "BestTime");

        // A top record of zero or less counts as no record, so the text is left blank instead of
        // showing a formatted zero.
        if(RecordManager.Instance.GetTop(1) <= 0)
        {
            BestTime.Text = string.Empty;
        }
        else
        {
            BestTime.Text = GameManager.Instance.SecondsToStopwatch(RecordManager.Instance.GetTop(1));
        }

        UIButton btnStart = CreateButton(PosBtnStart, "BtnStart");
        UIButton btnMoreGame = CreateButton(PosBtnMoreGame, "BtnMoreGame");
        UIButton btnHelp = CreateButton(PosBtnHelp, "BtnHelp");
        UIButton btnFacebook = CreateButton(PosBtnFacebook, "Facebook");


        btnStart.OnMouse.UpEvent += StartChangeSceneToMainGame;
        btnMoreGame.OnMouse.UpEvent += GameManager.Instance.MoreGame;
        btnFacebook.OnMouse.UpEvent += FacebookPostMessage;
        btnHelp.OnMouse.UpEvent += OpenHelp;

        CreateBtnSpeaker(PosBtnSpeaker, "Speaker");

        // This first read of GOHelp creates the overlay and hides it at once, so it exists but
        // stays inactive until OpenHelp.
        GOHelp.Active = false;
    }

    //材質創造
    private UIText CreateText(FONT_STYLE iFontStyle, float iFontSize, Vector3 iGUIPosition, string iName = "new custom text")
    {
        // All menu text goes on layer L2, the same layer as the units and buttons.
        return GUIManager.Instance.CreateCustomText(iFontStyle, iFontSize, iGUIPosition, LAYER_Z.L2, iName);
    }

    //圖片材質創造
    private UIRect CreateUnit(Vector3 iGUIPosition, string iName = "new rect")
    {
        return GUIManager.Instance.CreateRectTransparent(BlendImgMenuUnit, iGUIPosition, LAYER_Z.L2, iName);
    }

    //圖片按鈕創造
    private UIButton CreateButton(Vector3 iGUIPosition, string iName = "new button")
    {
        return GUIManager.Instance.CreateButton(BlendImgMenuUnit, iGUIPosition, LAYER_Z.L2, iName);
    }

    //Menu標題材質
    private UIRect CreateTitle()
    {
        // The title spans the full screen width at a fixed height of 412, on layer L1 rather than
        // the L2 used by the other elements.
        return GUIManager.Instance.CreateRectUnlitByPath(GUIManager.Instance.PathImgMenuTitle, new Vector2(GameManager.Instance.Width, 412),
            PosTitle, LAYER_Z.L1, "Title");
    }

    //Help按鈕創造
    private UIButton CreateHelp()
    {
        Texture2D tmpBtn = Resources.Load(GUIManager.Instance.PathImgHelp) as Texture2D;
        // Sized to full width and to the screen height minus ADHeight, then moved down by half of
        // ADGuiHeight; for example, an ADGuiHeight of 0.1 gives a y position of -0.05.
        UIButton tmpBg = new UIButton(GUIManager.Instance.GetMaterial(MATERIAL_STYLE.Unlit), tmpBtn,
            new Vector2(GameManager.Instance.Width, GameManager.Instance.Height - GameManager.Instance.ADHeight), SCALE_RATIO.Screen, "Help");

        //加廣告
        tmpBg.GUIPosition = new Vector2(0, -GameManager.Instance.ADGuiHeight / 2);

        tmpBg.LayerZ = (int)LAYER_Z.L3;
        // Pressing plays the button sound, and releasing anywhere on the overlay closes help.
        tmpBg.OnMouse.DownEvent += () =>
        {
            TeldatiaSoundManager.Instance.PlaySE(SoundManager.Instance.Button);
        };
        tmpBg.OnMouse.UpEvent += CloseHelp;
        return tmpBg;
    }

    //音量創造
    private UIToggleButton CreateBtnSpeaker(Vector3 iGUIPosition, string iName = "new button")
    {
        // The UV list and action list are parallel. Index 0 holds the Off image and the mute
        // action, and index 1 holds the On image and the unmute action, which is why CurrentState
        // is 0 when muted and 1 otherwise.
        List<Vector2[]> tmpUVList = new List<Vector2[]>();
        tmpUVList.Add(BlendImgMenuUnit.GetUV("Speaker" + TURN.Off));
        tmpUVList.Add(BlendImgMenuUnit.GetUV("Speaker" + TURN.On));

        List<System.Action> vEvent = new List<System.Action>();
        vEvent.Add(() => { SwitchSound(TURN.Off); });
        vEvent.Add(() => { SwitchSound(TURN.On); });

        UIToggleButton vUI = new UIToggleButton(GUIManager.Instance.GetMaterial(MATERIAL_STYLE.Color), BlendImgMenuUnit.GetTexture(), tmpUVList, vEvent, SCALE_RATIO.Holding, iName);

        vUI.GUIPosition = iGUIPosition;
        vUI.LayerZ = (int)LAYER_Z.L2;
        vUI.OnMouse.DownEvent += () =>
        {
            TeldatiaSoundManager.Instance.PlaySE(SoundManager.Instance.Button);
        };

        if (RecordManager.Instance.IsMute)
        {
            vUI.CurrentState = 0;
        }
        else
        {
            vUI.CurrentState = 1;
        }
        return vUI;
    }

    //換頁協程
    private void StartChangeSceneToMainGame()
    {
        // A coroutine is needed because the scene change has to wait for the door animation.
        StartCoroutine(ChangeSceneToMainGame());
    }

    private IEnumerator ChangeSceneToMainGame()
    {
        Masking.Instance.DoorOpenState();
        // ChangeScene runs only after PlayMoveDoorAnim has finished.
        yield return StartCoroutine(Masking.Instance.PlayMoveDoorAnim());
        GameManager.Instance.ChangeScene(SCENE_NAME.MainGame);
    }

    //開啟介紹
    private void OpenHelp()
    {
        GOHelp.Active = true;
    }

    //關閉介紹
    private void CloseHelp()
    {
        GOHelp.Active = false;
        // SetIcon is called on every close, without the iconOn check that Start uses.
        GameManager.Instance.SetIcon();
    }

    //音量調整
    private void SwitchSound(TURN iTurn)
    {
        switch (iTurn)
        {
            case TURN.Off:
                // The saved flag and the live sound manager change together, so the speaker state
                // restored on the next menu load matches what is playing.
                RecordManager.Instance.IsMute = true;
                TeldatiaSoundManager.Instance.Mute(true);
                break;
            case TURN.On:
                RecordManager.Instance.IsMute = false;
                TeldatiaSoundManager.Instance.Mute(false);
                break;
        }
    }

    private void FacebookPostMessage()
    {
        // The best time is formatted once, at tap time, so a post made after a later login still
        // sends this value.
        string _bestTime = GameManager.Instance.SecondsToStopwatch(RecordManager.Instance.GetTop(1));

        if (SocialNetworkingManager.Instance.IsLogin)
        {
            SocialNetworkingManager.Instance.PostMessage(_bestTime, SocialNetworkingManager.Instance.PostMessageFinish);
        }

        else
        {
            SocialNetworkingManager.Instance.LogIn();
            // _onLogin is declared as null first so the lambda can refer to itself when it
            // unsubscribes.
            TeldatiaFacebookListener.EventHandlerBoolAndMessage _onLogin = null;
            // This is a one-shot handler: it removes itself on its first call and posts only if
            // the login succeeded, so later logins do not post again.
            TeldatiaFacebookListener.LoginFacebook_Response += _onLogin = (iResult, iMsg) =>
            {
                TeldatiaFacebookListener.LoginFacebook_Response -= _onLogin;
                if (iResult) 
                    SocialNetworkingManager.Instance.PostMessage(_bestTime, SocialNetworkingManager.Instance.PostMessageFinish); 
            };
        }
    }

    //圖片材質材質讀取
    private BlendTexture m_blendImgMenuUnit;
    private BlendTexture BlendImgMenuUnit
    {
        get
        {
            // Loaded on first use, which is the first CreateUnit call in InitGUI.
            if (m_blendImgMenuUnit == null)
                return m_blendImgMenuUnit = new BlendTexture(GUIManager.Instance.PathImgMenuUnitLocal);
            return m_blendImgMenuUnit;
        }
    }
}
