/*
 * Provides an immediate-mode test panel for the Facebook wrapper. Each OnGUI button calls one
 * manager method, and the private *_Response callbacks store what comes back in fields that the
 * lower rows of the panel then display. Login, logout and order results arrive through static
 * listener events, which are subscribed in Start and removed in OnDestroy; the other calls take a
 * callback argument. test_LastCallFunction records which callback fired last, and the logout
 * handler clears every cached result so the panel returns to its empty state.
 */
using UnityEngine;

public class FacebookTest : MonoBehaviour {
  /// <summary>
  /// Edited live by the text field at the top of OnGUI and passed to InitFacebook, so Init FB uses
  /// whatever is typed there at click time.
  /// </summary>
  private string  APP_ID =  "YOUR_FACEBOOK_APP_ID";
	private string m_Token = string.Empty;
	private FBFrindeInfo[] m_myFriends ;
	private FBUserInfo m_FBUserInfo;
	/// <summary>
	/// Each lambda is stored as well as subscribed so that OnDestroy can remove the very same
	/// delegate instances; an inline lambda could not be unsubscribed.
	/// </summary>
	private TeldatiaFacebookListener.EventHandlerBoolAndMessage m_onLogin, m_onPlaceOrder;
	private TeldatiaFacebookListener.EventHandler0 m_onLogOut;
	
	void Start() {
		TeldatiaFacebookListener.LoginFacebook_Response += m_onLogin = (iResult,iMsg) =>{
		};
		// Logout resets every cached value, which hides the token, user info, friends and
		// last-call rows, because each row is drawn only when its value is set.
		TeldatiaFacebookListener.LogOutFacebook_Response += m_onLogOut = () =>{
			m_myFriends = null;
			m_Token = string.Empty;
			m_FBUserInfo = null;
			test_LastCallFunction = string.Empty;
		};
    TeldatiaFacebookListener.PlaceOrder_Response += m_onPlaceOrder = (iResult, iMessage) =>
    {

    };
	}
	
	void OnDestroy() {
		TeldatiaFacebookListener.LoginFacebook_Response -= m_onLogin;
		TeldatiaFacebookListener.LogOutFacebook_Response -= m_onLogOut;
		TeldatiaFacebookListener.PlaceOrder_Response -= m_onPlaceOrder;
	}
	
	/// <summary>
	/// Called by the manager with the fetched profile; keeping it lets the Get User Picture button
	/// act, since that call needs the id.
	/// </summary>
	private void GetUserInfo_Response(FBUserInfo iInfo){
		m_FBUserInfo = iInfo;
		TeldatiaFacebookManager.FBLog(iInfo.ToString());
		test_LastCallFunction = "GetUserInfo_Response";
	}
	
	private void GetFriends_Response(FBFrindeInfo[] iInfos){
		m_myFriends = iInfos;
		test_LastCallFunction = "GetFriends_Response";
	}
	
	/// <summary>
	/// Shows the downloaded picture on this object's GUITexture component and logs its pixel size;
	/// the ID argument is not used.
	/// </summary>
	private void GetUserPicture_Response(string ID , Texture2D iPicture){
		guiTexture.texture = iPicture;
		TeldatiaFacebookManager.FBLog(iPicture.width + "," + iPicture.height );
		test_LastCallFunction = "GetUserPicture_Response";
	}
	
	
	private void PostMessage_api_Response(bool iResult){
		test_LastCallFunction = "PostMessage_api_Response";
	}
	
	private void PostMessage_ui_Response(bool iResult){
		test_LastCallFunction = "PostMessage_ui_Response";
	}
	
	private void PostImage_Response(bool iResult){
		test_LastCallFunction = "PostImage_Response";
	}
	private void GetAccessToken_Response(string iAccessToken){
		m_Token = iAccessToken;
		test_LastCallFunction = "GetAccessToken_Response";
	}
	/// <summary>
	/// Runs on every GUI event. Buttons sit in a left column at x 0 and a right column at x 150,
	/// each row 30 pixels below the last.
	/// </summary>
	void OnGUI(){
		APP_ID =GUI.TextField(new Rect(0,30,150,30),APP_ID);
		if(GUI.Button(new Rect(0, 0, 150, 30), "App id ↓↓↓") ) {
		}
		if(GUI.Button(new Rect(0, 60, 150, 30), "Init FB") ) {
			TeldatiaFacebookManager.Instance.InitFacebook(APP_ID);
		}
		if(GUI.Button(new Rect(0, 90, 150, 30), "Login") ) {
			TeldatiaFacebookManager.Instance.LoginFacebook(FBTool.AppPermission.PERMISSION_ALL);
		}
		if(GUI.Button(new Rect(0, 120, 150, 30), "Get user info") ) {
			TeldatiaFacebookManager.Instance.GetUserInfo(GetUserInfo_Response);
		}
		if(GUI.Button(new Rect(0, 150, 150, 30), "Get friends") ) {
			TeldatiaFacebookManager.Instance.GetFriends(GetFriends_Response);
		}
		if(GUI.Button(new Rect(0, 180, 150, 30 ), "Invite Friends") ) {
			TeldatiaFacebookManager.Instance.InviteFriends("請加入我們 ** Test **");
		}
		// The button is always drawn, but because of the && a click only acts once user info has
		// been fetched.
		if(GUI.Button(new Rect(0, 210, 150, 30 ), "Get User Picture") && m_FBUserInfo != null) {
			TeldatiaFacebookManager.Instance.GetUserPicture(m_FBUserInfo.id,GetUserPicture_Response);
		}
		if(GUI.Button(new Rect(0, 240, 150, 30), "Post Message api") ) {
			TeldatiaFacebookPost myPost = new TeldatiaFacebookPost();
			myPost.message = "YA~ i kill the boss~ let s play it~";
			myPost.link = "http://www.gamesite.example" ;
			myPost.picture = "http://www.gamesite.example/v2/images/r01_02_01.jpg" ;
			myPost.name = "Title -  in Game occur something" ;
			myPost.caption = "subTitle" ;
			myPost.description = "Explain - in game explain" ;
			myPost.actionsName = "SmallLink - Play together" ;
			myPost.actionslink = "http://www.youtube.com" ;
			TeldatiaFacebookManager.Instance.PostMessage_api(myPost,PostMessage_api_Response);
		}
		if(GUI.Button(new Rect(0, 270, 150, 30), "Post Message ui") ) {
			TeldatiaFacebookPost myPost = new TeldatiaFacebookPost();
			myPost.message = "YA~ i kill the boss~ let s play it~";
			myPost.link = "http://www.gamesite.example" ;
			myPost.picture = "http://www.gamesite.example/v2/images/r01_02_01.jpg" ;
			myPost.name = "Title -  in Game occur something" ;
			myPost.caption = "subTitle" ;
			myPost.description = "Explain - in game explain" ;
			myPost.actionsName = "SmallLink - Play together" ;
			myPost.actionslink = "http://www.youtube.com" ;
			TeldatiaFacebookManager.Instance.PostMessage_ui(myPost,PostMessage_ui_Response);
		}
		// Copies the whole current screen into an RGB24 texture; Apply uploads the read pixels
		// before the texture is handed to PostImage.
		if(GUI.Button(new Rect(0, 300, 150, 30) ,"Post Image(no Web)")) {
			Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false) ;
			screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			screenshot.Apply();
			TeldatiaFacebookManager.Instance.PostImage(screenshot,"我傳圖片上去了",PostImage_Response);
		}
		if(GUI.Button(new Rect(0, 330, 150, 30) ,"GetAccessToken")) {
			TeldatiaFacebookManager.Instance.GetAccessToken(GetAccessToken_Response);
		}
		
		if(GUI.Button(new Rect(150, 0, 150, 30), "Log out") ) {
			TeldatiaFacebookManager.Instance.LogOut();
		}
		if(GUI.Button(new Rect(150, 30, 150, 30), "isLogin = " + TeldatiaFacebookManager.Instance.isLogin()) ) {
		}
		if(GUI.Button(new Rect(150, 60, 150, 30), "Exit") ) {
			Application.Quit();
		}

    BuyItemName = GUI.TextField(new Rect(150, 300, 150, 30), BuyItemName);
    if (GUI.Button(new Rect(150, 330, 150, 30), "Buy it"))
    {
      TeldatiaFacebookManager.Instance.PlaceOrder(BuyItemName);
    }

#region FB Test
		// The rows below show cached results and appear only when a callback has filled their
		// field.
		if(m_Token != string.Empty){
			if(GUI.Button(new Rect(0, 360, 440 , 30), "Token = " + m_Token.Substring(0,10)) ) {
			}
		}
		if(m_FBUserInfo != null){
			if(GUI.Button(new Rect(0, 390, 440 , 30), "UserInfo : Email = " + m_FBUserInfo.email + ", id = " + m_FBUserInfo.id  ) ) {
			}
		}
		// Needs at least two friends, because both the first and second entries are read.
		if(m_myFriends != null && m_myFriends.Length > 1){
			if(GUI.Button(new Rect(0, 420, 440 , 30 ), "Friend_1_ID = " + m_myFriends[0].id +"   Friend_2_ID = " + m_myFriends[1].id ) ) {
			}
		}
		if(test_LastCallFunction!=string.Empty){
			if(GUI.Button(new Rect(0, 450, 440 , 30), "LattActionFunction = " + test_LastCallFunction ) ) {
			}
		}
#endregion	
		}
	private string test_LastCallFunction = string.Empty;
  private string BuyItemName = "ItemName";
}
