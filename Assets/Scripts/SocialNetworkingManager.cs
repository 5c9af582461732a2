/*
 * Wraps a Facebook manager and its listener events for this game. Start picks an app id by the
 * current language, initialises the manager and subscribes to login and logout responses. Those
 * responses keep IsLogin current until OnDestroy removes the same handlers. PostMessage builds a
 * post whose link, title and description follow the language, with the given result inserted into
 * the description. The completion callback is passed on to the manager.
 */
using UnityEngine;

public class SocialNetworkingManager : MonoBehaviour {
	
	#region ----- Singleton

    private static SocialNetworkingManager m_instance = null;
    
    public static SocialNetworkingManager Instance{
    	get{
    		if(m_instance == null){
    			m_instance = FindObjectOfType(typeof(SocialNetworkingManager)) as SocialNetworkingManager;

                if( m_instance == null){
                    GameObject prefab = new GameObject("SocialNetworkingManager");
                    m_instance = prefab.AddComponent<SocialNetworkingManager>();
                }
            }
            
            return m_instance;
        }
    }
    #endregion

    private bool m_isLogin = false;
    public bool IsLogin { get { return m_isLogin; } }

    /// <summary>
    /// These fields are public so they can be assigned on the component. Start copies one of them
    /// into m_fbId based on the language.
    /// </summary>
    public string m_fbIdTw = string.Empty;
    public string m_fbIdCn = string.Empty;
    private string m_fbId = string.Empty;
    private TeldatiaFacebookListener.EventHandlerBoolAndMessage m_onLogin;
    private TeldatiaFacebookListener.EventHandler0 m_onLogOut;

    void Start() {
        switch (GameManager.Instance.Language) {
            case LANGUAGE.Chinese_Trandition:
                m_fbId = m_fbIdTw;
                break;
            case LANGUAGE.Chinese_Simple:
                m_fbId = m_fbIdCn;
                break;
            // Any other language leaves m_fbId at string.Empty, and that value is what
            // InitFacebook receives.
            default:
                break;
        }
        TeldatiaFacebookManager.Instance.InitFacebook(m_fbId);
        // The lambdas are kept in fields so OnDestroy can unsubscribe these exact delegate
        // instances from the static events.
        TeldatiaFacebookListener.LoginFacebook_Response += m_onLogin = (bool iResult, string iMsg) => {
            m_isLogin = iResult;
            if (iResult) {
                Debug.Log("Facebook login success.");
            } else {
                Debug.Log("Facebook login fail: " + iMsg);
            }
        };
        // A logout response always clears the flag, whatever state it was in before.
        TeldatiaFacebookListener.LogOutFacebook_Response += m_onLogOut = () => {
            m_isLogin = false;
        };
    }

    void OnDestroy() {
        TeldatiaFacebookListener.LoginFacebook_Response -= m_onLogin;
        TeldatiaFacebookListener.LogOutFacebook_Response -= m_onLogOut;
    }

    public void LogIn() {
        // This requests publish_actions permission. Success or failure arrives later through
        // LoginFacebook_Response, which sets IsLogin.
        TeldatiaFacebookManager.Instance.LoginFacebook(FBTool.AppPermission.publish_actions);
    }

    public void LogOut() {
        TeldatiaFacebookManager.Instance.LogOut();
    }

    public void PostMessage(string iResult, System.Action<bool> iCompletionPostImageHandler) {
        // Each call builds a new post. For languages other than the two Chinese ones, the link,
        // name and description all come back empty.
        TeldatiaFacebookPost _post = new TeldatiaFacebookPost();
        _post.link = GetPostLink();
        _post.picture =  "http://apps.example/images/fb.png";
		_post.name = GetPostTitle();
		_post.description = GetPostDescription(iResult);
        TeldatiaFacebookManager.Instance.PostMessage_ui(_post, iCompletionPostImageHandler);
    }

    private string GetPostLink() {
        switch (GameManager.Instance.Language) {
            case LANGUAGE.Chinese_Trandition:
                return "https://play.google.com/store/apps/details?id=com.example.casher.zhtw.normal";
            case LANGUAGE.Chinese_Simple:
                return "https://play.google.com/store/apps/details?id=com.example.casher.zhcn.normal";
            default:
                return string.Empty;
        }
    }

    private string GetPostTitle() {
        switch (GameManager.Instance.Language) {
            case LANGUAGE.Chinese_Trandition:
                return "收銀達人";
            case LANGUAGE.Chinese_Simple:
                return "收银达人";
            default:
                return string.Empty;
        }
    }

    private string GetPostDescription(string iResult) {
        // Both descriptions are built on every call and only one is returned. iResult is embedded
        // as is, inside square brackets.
        string _descTw = "挑戰收銀達人的最快時間 [" + iResult + "]";
        string _descCn = "挑战收银达人的最快时间 [" + iResult + "]";

        switch (GameManager.Instance.Language) {
            case LANGUAGE.Chinese_Trandition:
                return _descTw;
            case LANGUAGE.Chinese_Simple:
                return _descCn;
            default:
                return string.Empty;
        }
    }

    // ***** Call back. *****

    public void PostMessageFinish(bool iResult) {
        // The callback only logs the outcome and changes no state.
        if (iResult) {
            Debug.Log("************** Post Message Success.");
        } else {
            Debug.Log("************** Post Message Fail.");
        }
    }
}
