/*
 * Holds global game state as a persistent singleton: screen size with 640 by 960 defaults,
 * ad-strip height, language, and helpers for resolution, scene changes, pausing and stopwatch
 * text. Unset fields are given their defaults when their properties are first read. Update also
 * turns Escape into a process exit and forwards touches to GUIUtility.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
  #region Fields
  private const string m_moreGameUrl = "http://apps.gamesite.example/games/commend.jsp";
  //==============================================================================
  // 基本螢幕設定
  //==============================================================================
  public float m_width;  
  public float m_height ; // 螢幕解析度
  public int m_ADHeight ; // 廣告高度
  public int ADHeight ;		// 廣告高度
  //==============================================================================
  // 遊戲基本設定和狀態
  //==============================================================================
  public LANGUAGE m_Language;			// 語言
  private Vector3 m_unitWidth = new Vector3();		// X絕對位置
  private Vector3 m_unitHeight = new Vector3();		// Y絕對位置

  public  bool iconOn;		// icon開關

  #endregion
  #region Static Fields
  private static GameManager m_instance = null ;
  #endregion
  #region Properties
  #region 螢幕長寬
  public float Width {
    get {
      return m_width == 0 ? m_width = 640 : m_width ;
    }
  }
  public float Height {
    get {
      return m_height == 0 ? m_height = 960 : m_height;
    }
  }
  /// <summary>
  /// Gives the ad height as a fraction of screen height, for example 96 / 960 = 0.1. ADHeight is an
  /// int but Height is a float, so the division is not truncated.
  /// </summary>
  public float ADGuiHeight {
    get {
      return ADHeight / Height;
    }
  }
  public Vector2 ReviseHeight {
    get {
      return new Vector2(0,-ADGuiHeight) ;
    }
  }
  #endregion
  #region 語言
  public LANGUAGE Language {
    get {
      // An enum value of 0 is treated as unset and replaced by Chinese_Trandition.
      return m_Language == 0 ? m_Language = LANGUAGE.Chinese_Trandition : m_Language ;
    }
  }
  #endregion
  #region 當前Action內容
  public int CurrentAccount{ get; set; }
  public float CurrentTime{ get; set; }
  #endregion
  #region 物件絕對位置
  public Vector3 UnitWidth {
    get {
      // The zero vector means not yet set, so the first read caches the current Screen.width;
      // later resolution changes are not picked up.
      return m_unitWidth == new Vector3() ? m_unitWidth = new Vector3(Screen.width, 0, 0) : m_unitWidth;
    }
  }

  public Vector3 UnitHeight {
    get {
      return m_unitHeight == new Vector3() ? m_unitHeight = new Vector3(0, Screen.height, 0) : m_unitHeight;
    }
  }
  #endregion

  #region Static Properties
  public static GameManager Instance {
    get {
      if (m_instance == null) {
        m_instance = FindObjectOfType(typeof(GameManager)) as GameManager;
        if (m_instance == null) {
          GameObject tObj = new GameObject("GameManager");
          m_instance = tObj.AddComponent<GameManager>();
        }
        DontDestroyOnLoad(m_instance.gameObject);
      }

      return m_instance;
    }
  }
  #endregion

  #endregion
  #region MonoBehaviour
  /// <summary>
  /// The first GameManager to wake becomes the instance; a duplicate removes its GameObject and
  /// itself.
  /// </summary>
  private void Awake() {
    if (Instance != this) {
      Destroy(gameObject);
      Destroy(this);
    }
  }

  #region Icon
  public void SetIcon() {
    float ICON_WIDTH = 20;	//左右切號
    float ICON_HEIGHT = 825;//高度
  }

  #endregion

  private void OnApplicationQuit() {
    m_instance = null;
  }

  private void Update() {
    if( Input.GetKeyDown( KeyCode.Escape ) ){
      System.Diagnostics.Process.GetCurrentProcess().Kill();
    }
    if (Input.touchCount > 0) {
      GUIUtility.TouchToMouse();
    }
  }
  #endregion

  #region 設定螢幕
  public void SetResolution() {
    // The scale rate is set from Width and Height only while no default resolution exists yet; the
    // camera size is set on every call.
    if (GUIUtility.DefaultResolution == new Vector2()) {
      GUIUtility.SetScaleRate(new Vector2(Width, Height));
    }
    GUIUtility.SetCameraSize("MainCamera");
  }
  #endregion
  public float GetCameraSize() {
    return GUIUtility.GetCameraSize("MainCamera") ;
  }

  public void ChangeScene(SCENE_NAME iSceneName) {
    Application.LoadLevel(iSceneName.ToString());
  }

  public void PausePlay() {
    Time.timeScale = 0;
  }

  public void ContinuePlay() {
    Time.timeScale = 1;
  }
  
  public void MoreGame() {
    Application.OpenURL(m_moreGameUrl);
  }

  /// <summary>
  /// Below 100 the output is seconds:hundredths: 12.345 gives 12, and floor(1234.5 % 100) = 34, so
  /// 12:34. From 100 up it is minutes:seconds, so 125 gives 02:05. Negative input gives an empty
  /// string.
  /// </summary>
  public string SecondsToStopwatch(float iSeconds) {
    if (iSeconds < 0) {
      return string.Empty;
    }
    string tStr1 ;
    string tStr2 ;
    if (iSeconds < 100) {
      float tValue1 = iSeconds % 100;
      float tValue2 = (iSeconds * 100) % 100;
      tStr1 = FillZero(Mathf.FloorToInt(tValue1), 2);
      tStr2 = FillZero(Mathf.FloorToInt(tValue2), 2);
    }
    else {
      float tValue1 = iSeconds / 60;
      float tValue2 = iSeconds % 60;
      tStr1 = FillZero(Mathf.FloorToInt(tValue1), 2);
      tStr2 = FillZero(Mathf.FloorToInt(tValue2), 2);
    }

    return tStr1+":"+tStr2;
  }

  /// <summary>
  /// Left-pads with zeros to iDigit characters, so (7, 2) gives 07. When the number is already
  /// longer, as with (123, 2), the count is negative, the loop is skipped, and 123 comes back.
  /// </summary>
  private string FillZero(int iNum, int iDigit) {
    string rStr = string.Empty;
    int tFillInt = iDigit - iNum.ToString().Length;
    for (int i = 0; i < tFillInt; i++) {
      rStr += "0";
    }

    return rStr + iNum;
  }
}
