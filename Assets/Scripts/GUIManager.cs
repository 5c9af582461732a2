/*
 * Acts as a persistent singleton factory for the game's UI pieces. It builds Resources paths for
 * textures, loads shared materials and font prefabs on demand, and wraps them into UIText,
 * UIButton and UIRect objects with position, layer and scale already set. Paths under the
 * localization folder depend on GameManager's language, which is read the first time one of them
 * is requested. Buttons created here get press-colour feedback, and CreateButton also plays a
 * sound on press.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour {
  
  #region Fields
  /// <summary>
  /// Set once in the constructor; the unit, item and localization paths are built on the root,
  /// giving for example Textures/Unit/.
  /// </summary>
  private readonly string m_pathImgRoot;
  private readonly string m_pathImgUnit;
  private readonly string m_pathImgGameItem;
  private readonly string m_pathImgLocalization;
  /// <summary>
  /// Not set in the constructor; it is filled on the first read of PathImgLanguage.
  /// </summary>
  private string m_pathImgLanguage;

  private string m_pathMaterial = "Matrials/";
  public Material m_materialUnlit;
  public Material m_materialColor;
  public Material m_materialTransparent;
  /// <summary>
  /// Alpha-0 colours used as the _EmisColor tint of pressed and released buttons.
  /// </summary>
  private Color m_colorGrayTransparent = new Color(0.5f ,0.5f ,0.5f ,0);
  private Color m_colorWhiteTransparent = new Color(1 ,1 ,1 ,0);
  private Color m_colorOrange = new Color(1, 0.5f,0,1);
  /// <summary>
  /// 73/255, 70/255 and 69/255 give about 0.286, 0.275 and 0.271, the dark gray used for new text.
  /// </summary>
  private Color m_colorGray = new Color(73f/255f ,70f/255f ,69f/255f ,1);

  private string m_pathPrefabFont = "Fonts/";
  public GameObject m_prefabFontEndless;
  public GameObject m_prefabFontLucon;
  #endregion 

  #region Static Fields
  private static GUIManager m_instance = null;
  #endregion

  #region Constructor
  public GUIManager() {
    m_pathImgRoot = "Textures/";
    m_pathImgUnit = m_pathImgRoot + "Unit/";
    m_pathImgGameItem = m_pathImgRoot + "Item/";
    m_pathImgLocalization = m_pathImgRoot + "Localization/";

  }
  #endregion

  #region Static Properties
  /// <summary>
  /// Returns the cached object, otherwise the first GUIManager found in the loaded scenes,
  /// otherwise a new GameObject with the component; whichever is chosen is kept across scene loads.
  /// </summary>
  public static GUIManager Instance {
    get {
      if (m_instance == null) {
        m_instance = FindObjectOfType(typeof(GUIManager)) as GUIManager;
        if (m_instance == null) {
          GameObject tObj = new GameObject("GUIManager");
          m_instance = tObj.AddComponent<GUIManager>();
        }
        DontDestroyOnLoad(m_instance.gameObject);
      }

      return m_instance;
    }
  }
  #endregion

  #region Properties
  private string PathImgUnit {
    get {
      return m_pathImgUnit;
    }
  }

  public string PathImgGameItem {
    get {
      return m_pathImgGameItem;
    }
  }

  private string PathImgLanguage {
    get {
      // Caches the localized folder on first use. When the language has no folder,
      // SetPathImgLanguage returns null, nothing is cached, and the lookup runs again on the next
      // read.
      return m_pathImgLanguage ?? (m_pathImgLanguage = SetPathImgLanguage());
    }
  }

  public string PathImgWhite {
    get {
      return PathImgUnit+ "White";
    }
  }

  public string PathImgBlack {
    get {
      return PathImgUnit + "Black";
    }
  }

  public string PathImgMask {
    get {
      return PathImgUnit + "Mask"; 
    }
  }

  public string PathImgDoorL {
    get {
      return PathImgUnit + "DoorL";
    }
  }

  public string PathImgBtnNum {
    get {
      return PathImgUnit + "BtnNum";
    }
  }

  public string PathImgGameUnit {
    get {
      return PathImgUnit + "GameUnit";
    }
  }

  public string PathImgBGUnit {
    get {
      return PathImgUnit + "GameBG";
    }
  }

  /// <summary>
  /// With a null language folder, string concatenation treats null as empty, so this yields just
  /// GameUnit instead of a folder path; the same holds for the other localized paths.
  /// </summary>
  public string PathImgGameUnitLocal {
    get {
      return PathImgLanguage + "GameUnit" ;
    }
  }

  public string PathImgResultUnitLocal {
    get {
      return PathImgLanguage + "ResultUnit" ;
    }
  }

  public string PathImgMenuUnitLocal {
    get {
      return PathImgLanguage + "MenuUnit" ;
    }
  }

  public string PathImgMenuTitle {
    get {
      return PathImgLanguage + "Title" ;
    }
  }
  
  public string PathImgHelp {
    get {
      return PathImgLanguage + "Help" ;
    }
  }


  public string PathPrefabEndParticle {
    get {
      return "Particle/EndParticle/EndParticle" ; 
    }
  }
  /// <summary>
  /// For Chinese_Simple this builds Textures/Localization/Chinese_Simple/; any other language logs
  /// a warning and returns null.
  /// </summary>
  private string SetPathImgLanguage() {
    string tPath = m_pathImgLocalization;
    switch (GameManager.Instance.Language)
    {
      case LANGUAGE.Chinese_Trandition:
        tPath += "Chinese_Trandition";
        break;
      case LANGUAGE.Chinese_Simple:
        tPath += "Chinese_Simple";
        break;
      default:
        Debug.LogWarning("The language path isn't support.") ;
        return null;
    }
    return tPath + "/";
  }
  #endregion

  #region MonoBehaviour
  /// <summary>
  /// Instance is read here, so the first GUIManager to wake becomes the instance; any other copy
  /// destroys its GameObject and itself.
  /// </summary>
  private void Awake() {
    if (Instance != this) {
      Destroy(gameObject);
      Destroy(this);
    }
  }
  #endregion


  /// <summary>
  /// The inspector field is passed by ref, together with its Resources path, to
  /// ResoureUtility.CheckLoad, and the field is returned afterwards.
  /// </summary>
  private Material MaterialUnlit {
    get {
      ResoureUtility.CheckLoad<Material>(ref m_materialUnlit , m_pathMaterial+"UnlitMaterial");
      return m_materialUnlit ;
    }
  }
  private Material MaterialColor {
    get {
      ResoureUtility.CheckLoad<Material>(ref m_materialColor , m_pathMaterial+"ColorMaterial");
      return m_materialColor ;
    }
  }
  private Material MaterialTransparent {
    get {
      ResoureUtility.CheckLoad<Material>(ref m_materialTransparent , m_pathMaterial+"TransparentMaterial");
      return m_materialTransparent ;
    }
  }
  /// <summary>
  /// Unknown styles log a warning and return null, which the UI constructors below would receive as
  /// their material.
  /// </summary>
  public Material GetMaterial(MATERIAL_STYLE iMaterialStyle) {
    Material tMaterial = null ;
    switch (iMaterialStyle) {
      case MATERIAL_STYLE.Unlit:
        tMaterial = MaterialUnlit;
        break;
      case MATERIAL_STYLE.Color:
        tMaterial = MaterialColor;
        break;
      case MATERIAL_STYLE.Transparent:
        tMaterial = MaterialTransparent; 
        break;
      default:
        Debug.LogWarning("The MATERIAL_STYLE is no support.");
        break;
    }
    return tMaterial;
  }

  /// <summary>
  /// Unknown styles log a warning and return the default Color, with all four channels at 0.
  /// </summary>
  public Color GetColor(COLOR_STYLE iColorStyle) {
    Color rColor = new Color();
    switch (iColorStyle) {
      case COLOR_STYLE.WhiteTransparent:
        rColor = m_colorWhiteTransparent;
        break;
      case COLOR_STYLE.GrayTransparent:
        rColor = m_colorGrayTransparent;
        break;
      case COLOR_STYLE.Orange:
        rColor = m_colorOrange;
        break;
      case COLOR_STYLE.Gray:
        rColor = m_colorGray;
        break;
      default:
        Debug.LogWarning("The COLOR_STYLE is no support.");
        break;
    }
    return rColor;
  }

  private GameObject PrefabFontEndless {
    get {
      ResoureUtility.CheckLoad<GameObject>(ref m_prefabFontEndless, m_pathPrefabFont + "Endless/Endless");
      return m_prefabFontEndless;
    }
  }
  private GameObject PrefabFontLucon {
    get {
      ResoureUtility.CheckLoad<GameObject>(ref m_prefabFontLucon, m_pathPrefabFont + "Lucon/Lucon");
      return m_prefabFontLucon;
    }
  }
  public GameObject GetPrefabFont(FONT_STYLE iFontStyle) {
    GameObject rFont = null;
    switch (iFontStyle) {
      case FONT_STYLE.Endless:
        rFont = PrefabFontEndless;
        break;
      case FONT_STYLE.Lucon:
        rFont = PrefabFontLucon;
        break;
      default:
        Debug.LogWarning("The FONT_STYLE is no support.");
        break;
    }
    return rFont;
  }

  /// <summary>
  /// Instantiates a copy of the chosen font prefab, scales the requested size by
  /// GUIUtility.ScaleRateFixed, and starts with empty, centred, gray text.
  /// </summary>
  public UIText CreateCustomText(FONT_STYLE iFontStyle ,float iFontSize ,Vector2 iGUIPosition ,LAYER_Z iLayerZ ,string iName) {
    UIText rText = new UIText(Instantiate(GetPrefabFont(iFontStyle)) as GameObject, iName);
    rText.Text = string.Empty;
    rText.GUIPosition = iGUIPosition;
    rText.LayerZ = (int)iLayerZ;
    rText.CharacterSize = iFontSize * GUIUtility.ScaleRateFixed;
    rText.Anchor = TextAnchor.MiddleCenter ;
    rText.Alignment = TextAlignment.Center;
    rText.Color = Instance.GetColor(COLOR_STYLE.Gray);
    return rText;
  }

  /// <summary>
  /// Scales by width, unlike CreateButton, which scales by height. iName is both the button's name
  /// and the key passed to GetUV for its region of the blend texture.
  /// </summary>
  public UIButton CreateButtonNum(BlendTexture iBlendTexture, Vector2 iGUIPosition, LAYER_Z iLayerZ, string iName) {
    UIButton rButton = new UIButton(GetMaterial(MATERIAL_STYLE.Color), iBlendTexture.GetTexture(), iBlendTexture.GetUV(iName), SCALE_RATIO.Width, iName);
    rButton.GUIPosition = iGUIPosition;
    rButton.LayerZ = (int)iLayerZ;
    AddChangeButtonColorEvent(rButton);
    return rButton;
  }

  public UIButton CreateButton(BlendTexture iBlendTexture ,Vector3 iGUIPosition ,LAYER_Z iLayerZ ,string iName) {
    UIButton rButton = new UIButton(GetMaterial(MATERIAL_STYLE.Color), iBlendTexture.GetTexture(), iBlendTexture.GetUV(iName), SCALE_RATIO.Height, iName);
    rButton.GUIPosition = iGUIPosition;
    rButton.LayerZ = (int)iLayerZ;
    AddChangeButtonColorEvent(rButton);
    // Added after the colour handlers, so a press both darkens the button and plays the button
    // sound.
    rButton.OnMouse.DownEvent += () => {
      TeldatiaSoundManager.Instance.PlaySE(SoundManager.Instance.Button);
    };
    return rButton;
  }

  public UIRect CreateRectTransparent(BlendTexture iBlendTexture, Vector2 iGUIPosition, LAYER_Z iLayerZ, string iName) {
    UIRect rTransparent = new UIRect(GetMaterial(MATERIAL_STYLE.Transparent), iBlendTexture.GetTexture(), iBlendTexture.GetUV(iName), SCALE_RATIO.Height, iName);
    rTransparent.GUIPosition = iGUIPosition;
    rTransparent.LayerZ = (int)iLayerZ;
    return rTransparent;
  }

  public UIRect CreateRectUnlit(Texture2D iTexture, Vector2 iSize, Vector2 iGUIPosition, LAYER_Z iLayerZ, string iName) {
    UIRect rRect = new UIRect(GetMaterial(MATERIAL_STYLE.Unlit), iTexture, iSize, SCALE_RATIO.Width, iName);
    rRect.GUIPosition = iGUIPosition;
    rRect.LayerZ = (int)iLayerZ;
    return rRect;
  }

  public UIRect CreateRectUnlitByPath(string iPathTexture, Vector2 iSize, Vector2 iGUIPosition, LAYER_Z iLayerZ, string iName) {
    return CreateRectUnlit(Resources.Load(iPathTexture) as Texture2D, iSize, iGUIPosition, iLayerZ, iName);
  }

  /// <summary>
  /// Covers the full width and the height minus the ad strip, shifted down by half the ad's GUI
  /// height. With the default 640 by 960 and ADHeight 96, the size is 640 by 864 and the offset is
  /// -0.05.
  /// </summary>
  public UIRect CreateBackground() {
    return CreateRectUnlitByPath(PathImgWhite, new Vector2(GameManager.Instance.Width ,GameManager.Instance.Height - GameManager.Instance.ADHeight), new Vector2(0, -GameManager.Instance.ADGuiHeight/2), LAYER_Z.BG ,"GameBG");
  }

  /// <summary>
  /// Builds a full-screen transparent button at layer L7 and returns it typed as a UIRect.
  /// </summary>
  public UIRect CreateMask() {
    UIButton rMask = new UIButton(GetMaterial(MATERIAL_STYLE.Transparent), Resources.Load(PathImgMask) as Texture2D, new Vector2(GameManager.Instance.Width, GameManager.Instance.Height), SCALE_RATIO.Width, "Mask");
    rMask.LayerZ = (int)LAYER_Z.L7 ;
    return rMask;
  }

  /// <summary>
  /// Makes an invisible GameObject whose BoxCollider is the size of the screen in pixels, placed at
  /// layer L7's depth.
  /// </summary>
  public GameObject CreateBlock() {
    GameObject tBlockObj = new GameObject("Block");
    tBlockObj.transform.position = new Vector3(0, 0, (int)LAYER_Z.L7);
    BoxCollider tBoxCollider = tBlockObj.AddComponent<BoxCollider>();
    tBoxCollider.size = new Vector2(Screen.width, Screen.height) ;
    return tBlockObj;
  }

  public UIRect CreateGameItem(string iPathTexture, Vector2 iSize, Vector2 iGUIPosition, LAYER_Z iLayerZ, string iName) {
    UIRect rRect = new UIRect(GetMaterial(MATERIAL_STYLE.Transparent), Resources.Load(iPathTexture) as Texture2D, iSize, SCALE_RATIO.Height, iName);
    rRect.GUIPosition = iGUIPosition;
    rRect.LayerZ = (int)iLayerZ;
    return rRect;
  }
  /// <summary>
  /// Tints the button's material through _EmisColor: gray while pressed, then back on release or
  /// when the pointer leaves, so a press dragged off the button does not stay dark.
  /// </summary>
  public void AddChangeButtonColorEvent(UIButton iButton) {
      iButton.OnMouse.DownEvent += () => {
        iButton.Material.SetColor("_EmisColor", GetColor(COLOR_STYLE.GrayTransparent));
      };
      iButton.OnMouse.UpEvent += () => {
        iButton.Material.SetColor("_EmisColor", GetColor(COLOR_STYLE.WhiteTransparent));
      };
      iButton.OnMouse.ExitEvent += () => {
        iButton.Material.SetColor("_EmisColor", GetColor(COLOR_STYLE.WhiteTransparent));
      };
  }
  }
