/*
 * Wraps the Prime31 Facebook plugin for Android behind the singleton TeldatiaFacebookManager, whose
 * requests report results through a persistent TeldatiaFacebookListener. Each request has a plain
 * form and a form that takes a completion handler. That handler is added to a per-request list on
 * the listener. When a result of that kind arrives, the listener raises its static event, then
 * calls and clears every listed handler. Results come from plugin callbacks, from WWW coroutines
 * run on the listener, or at once from cached state such as the token and user info. Logging out
 * clears the cached token and user info.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System;
using System.Collections.Generic;

public class TeldatiaFacebookPost
{
	public string		message;
	public string		link;
	public string		picture;
	public string		name;
	public string		caption;
	public string		description;
	public string		actionsName;
	public string		actionslink;
	
	/// <summary>
	/// Every field starts as an empty string rather than null.
	/// </summary>
	public TeldatiaFacebookPost() {
		message		= string.Empty;
		link		= string.Empty;
		picture		= string.Empty;
		name		= string.Empty;
		caption		= string.Empty;
		description	= string.Empty;
		actionsName	= string.Empty;
		actionslink	= string.Empty;
	}

	/// <summary>
	/// Builds JavaScript-object-style text with single-quoted values inserted as-is, and pairs
	/// actionsName with actionslink in the actions entry. The post methods below read the fields
	/// directly and do not use this text.
	/// </summary>
	public override string ToString()
	{
		string ret = "{message:'"+message+"',"
			+ "link:'"+link+"',"
			+ "picture:'"+picture+"',"
			+ "name:'"+name+"',"
			+ "caption:'"+caption+"',"
			+ "description:'"+description+"',"
			+ "actions : [ {name:'"+actionsName+"',link:'"+actionslink+"'} ]"
			+ "}";
		return ret;
	}
}

public class FBUserInfo
{
	/// <summary>
	/// Every field starts empty, so values that are never set print as blank in ToString.
	/// </summary>
	public string id = string.Empty;
	public string name = string.Empty;
	public string first_name = string.Empty;
	public string middle_name = string.Empty;
	public string last_name = string.Empty;
	public string gender = string.Empty;
	public string languages = string.Empty;
	public string username = string.Empty;
	public string email = string.Empty;
	
	public override string ToString(){
		string str = "id : "+id
			+"; name : "+name
			+"; first_name : "+first_name
			+"; middle_name : "+middle_name
			+"; last_name : "+last_name
			+"; gender : "+gender
			+"; languages : "+languages
			+"; username : "+username
			+"; email : "+email;
		return str;
	}
}

public class FBFrindeInfo
{
	public string name = string.Empty;
	public string id = string.Empty;

	public override string ToString(){
		string str = "name:"+name
			+"id:" +id;
		return str;
	}

}

public class TeldatiaFacebookListener:MonoBehaviour
{
	/// <summary>
	/// Static events reach every subscriber on each result, while the ArrayLists below hold
	/// one-shot handlers from the manager's completion-handler overloads.
	/// </summary>
	public delegate void EventHandlerBoolAndMessage (bool b,string msg);
	public static event EventHandlerBoolAndMessage LoginFacebook_Response;
	public delegate void EventHandlerFBUserInfo (FBUserInfo UserInfo);
	public static event EventHandlerFBUserInfo GetUserInfo_Response;
	public delegate void EventHandlerFriendInfo (FBFrindeInfo[] FriendInfo);
	public static event EventHandlerFriendInfo GetFriends_Response;
	public delegate void EventHandlerUserPicture (string iUserID,Texture2D iPicture);
	public static event EventHandlerUserPicture GetUserPicture_Response;
	
	public delegate void EventHandlerS (string s);
	
	public static event EventHandlerS GetAccessToken_Response;

	public delegate void EventHandlerB (bool b);
	
	public static event EventHandlerB PostMessage_api_Response;
	public static event EventHandlerB PostMessage_ui_Response;

	public static event EventHandler0 LogOutFacebook_Response;
	
	public delegate void EventHandler0 ();
	public static event EventHandlerB PostImage_Response;
	
	/// <summary>
	/// Each list is called in order and cleared after one result. A handler added while a request
	/// is pending therefore receives the next result of that kind, whichever call produced it.
	/// </summary>
	public ArrayList GetUserInfoEventList 		= new ArrayList();
	public ArrayList GetFriendsEventList		= new ArrayList();
	public ArrayList GetUserPictureEventList	= new ArrayList();
	
	public ArrayList PostMessage_apiEventList	= new ArrayList();
	public ArrayList PostMessage_uiEventList	= new ArrayList();
	public ArrayList PostImageEventList			= new ArrayList();
	public ArrayList GetAccessTokenEventList	= new ArrayList();

	public static event EventHandlerBoolAndMessage PlaceOrder_Response;

	
	void Awake ()
	{
		// Gives the object the class name, the same name the manager uses when it creates a
		// listener.
		this.name = typeof(TeldatiaFacebookListener).ToString ();
		// Keeps the listener across scene loads, so pending handler lists and coroutines that the
		// manager starts on it are not lost.
		GameObject.DontDestroyOnLoad (this);
	}
	
	// Use this for initialization
	void Start ()
	{
		// Login results come from the plugin's events. Logout is also routed into
		// LogOutFacebookEvent so that LogOutFacebook_Response subscribers are told.
		FacebookManager.loginSucceededEvent += loginSucceededEvent;
		FacebookManager.loginFailedEvent += loginFailedEvent;
		FacebookManager.loggedOutEvent += LogOutFacebookEvent;
	}

	void OnDestroy ()
	{
		FacebookManager.loginSucceededEvent -= loginSucceededEvent;
		FacebookManager.loginFailedEvent -= loginFailedEvent;
		FacebookManager.loggedOutEvent -= LogOutFacebookEvent;
	}

	/// <summary>
	/// Expects text of the form "&lt;bool&gt;;&lt;token or error&gt;"; for example, "true;abc"
	/// reports success with the token abc.
	/// </summary>
	void OnLoginFacebookResponse (string iResultString)
	{
		string[] results = iResultString.Split(';');
		TeldatiaFacebookManager.FBLog(results[0]);
		LoginFacebookEvent (bool.Parse(results[0]),results[1]);
	}

	private void LoginFacebookEvent (bool iResult,string iAccessTokenOrErrorString)
	{
		// The token is cached on the manager before subscribers are called, so they can already
		// read MyToken, and it is cached when nobody subscribes too.
		if (iResult)
			TeldatiaFacebookManager.Instance.MyToken = iAccessTokenOrErrorString;
		if (LoginFacebook_Response != null) {
			if (iResult) {
				LoginFacebook_Response (true,iAccessTokenOrErrorString);
			} 
			else {
				LoginFacebook_Response (false,iAccessTokenOrErrorString);
			}
		}
	}

	void loginFailedEvent (string iError)
	{
		LoginFacebookEvent(false,iError);
	}

	void loginSucceededEvent ()
	{
		// The plugin's success event carries no token, so the token is read from the plugin here.
		LoginFacebookEvent(true,FacebookAndroid.getAccessToken());
	}
	
	void OnGetUserInfoResponse (string iJSON)
	{
		// Only the first parsed entry is passed on.
		FBUserInfo[] infoArray = FBTool.WebDataParser<FBUserInfo> ( iJSON );
		GetUserInfoEvent(infoArray[0]);
	}
	
	public void GetUserInfoEvent (FBUserInfo iUserInfo)
	{
		if (GetUserInfo_Response != null) {
			GetUserInfo_Response (iUserInfo);
		}
		if (GetUserInfoEventList.Count > 0) {
			for(int i=0; i<GetUserInfoEventList.Count; ++i) { 
				Action<FBUserInfo> userInfoAction = GetUserInfoEventList[i] as Action<FBUserInfo>;
				userInfoAction(iUserInfo);
			}
			GetUserInfoEventList.Clear();
		}
	}
	
	void OnGetFriendsResponse (string iJSON)
	{
		FBFrindeInfo[] infoArray = FBTool.WebDataParser<FBFrindeInfo> (iJSON);
		GetFriendsEvent( infoArray );
	}
	
	public void GetFriendsEvent (FBFrindeInfo[] infos)
	{
		if (GetFriends_Response != null) {
			GetFriends_Response(infos);
		}
		
		if (GetFriendsEventList.Count > 0) {
			for(int i=0; i<GetFriendsEventList.Count; ++i) { 
				Action<FBFrindeInfo[]> friendInfoArrayAction = GetFriendsEventList[i] as Action<FBFrindeInfo[]>;
				friendInfoArrayAction(infos);
			}
			GetFriendsEventList.Clear();
		}
	}
	
	void OnInviteFriendsResponse (object iJSON)
	{
	
	}
	
	public void GetUserPictureEvent (string iFBOpenID,Texture2D iPicture)
	{
		if (GetUserPicture_Response != null) {
			GetUserPicture_Response(iFBOpenID,iPicture);
		}
		
		if (GetUserPictureEventList.Count > 0) {
			for(int i=0; i<GetUserPictureEventList.Count; ++i) { 
				Action<string,Texture2D> userPictureAction = GetUserPictureEventList[i] as Action<string,Texture2D>;
				userPictureAction(iFBOpenID,iPicture);
			}
			GetUserPictureEventList.Clear();
		}
	}
	
	void OnGetAccessTokenResponse (string iAccessToken)
	{
		// Caches the token on the manager first, so a later GetAccessToken without arguments
		// returns it.
		TeldatiaFacebookManager.Instance.MyToken = iAccessToken;
		GetAccessTokenEvent (iAccessToken);
	}
	
	public void GetAccessTokenEvent (string iAccessToken)
	{
		if (GetAccessToken_Response != null) {
			GetAccessToken_Response (iAccessToken);
		}
		
		if (GetAccessTokenEventList.Count > 0) {
			for(int i=0; i<GetAccessTokenEventList.Count; ++i) { 
				Action<string> accessTokenAction = GetAccessTokenEventList[i] as Action<string>;
				accessTokenAction(iAccessToken);
			}
			GetAccessTokenEventList.Clear();
		}
	}
	
	void OnPostMessage_apiResponse(string iPostId)
	{
		// Any non-empty post id counts as success.
		if (iPostId != string.Empty) {
			PostMessage_apiEvent(true);
		} else {
			PostMessage_apiEvent(false);
		}
	}

	public void PostMessage_apiEvent (bool iResult)
	{
		if (PostMessage_api_Response != null) {
			PostMessage_api_Response (iResult);
		}
		
		if (PostMessage_apiEventList.Count > 0) {
			for(int i=0; i<PostMessage_apiEventList.Count; ++i) { 
				Action<bool> postMessageAction = PostMessage_apiEventList[i] as Action<bool>;
				postMessageAction(iResult);
			}
			PostMessage_apiEventList.Clear();
		}
	}

	void OnPostMessage_uiResponse(string iPostId)
	{
		if (iPostId != string.Empty) {
			PostMessage_uiEvent(true);
		} else {
			PostMessage_uiEvent(false);
		}
	}
	
	public void PostMessage_uiEvent (bool iResult)
	{
		if (PostMessage_ui_Response != null) {
			PostMessage_ui_Response (iResult);
		}

		if (PostMessage_uiEventList.Count > 0) {
			for(int i=0; i<PostMessage_uiEventList.Count; ++i) { 
				Action<bool> postMessageAction = PostMessage_uiEventList[i] as Action<bool>;
				postMessageAction(iResult);
			}
			PostMessage_uiEventList.Clear();
		}
	}
	
	void OnLogOutFacebookResponse ()
	{
		LogOutFacebookEvent ();
	}
	
	public void LogOutFacebookEvent ()
	{
		if (LogOutFacebook_Response != null) {
			LogOutFacebook_Response ();
		}
	}
	
	public void PostImageEvent (bool iResult)
	{
		if (PostImage_Response != null) {
			PostImage_Response (iResult);
		}
		
		if (PostImageEventList.Count > 0) {
			for(int i=0; i<PostImageEventList.Count; ++i) { 
				Action<bool> postImageAction = PostImageEventList[i] as Action<bool>;
				postImageAction(iResult);
			}
			PostImageEventList.Clear();
		}
	}

	void OnPlaceOrderResponse (string iResult)
	{
		PlaceOrderEvent (iResult);
	}
	
	/// <summary>
	/// Expects "&lt;bool&gt;;&lt;message&gt;" and parses it only when PlaceOrder_Response has
	/// subscribers.
	/// </summary>
	void PlaceOrderEvent (string iResult)
	{
		if (PlaceOrder_Response != null) {
			string[] tmp=iResult.Split(';');
			TeldatiaFacebookManager.FBLog("PlaceOrder_Response = "+iResult);
			PlaceOrder_Response (bool.Parse(tmp[0]),tmp[1]);
		}
	}

}


/// <summary>
/// Issues Facebook requests. m_Listener receives every result, and MyToken and MyFBUserInfo cache
/// login state between calls.
/// </summary>
public class TeldatiaFacebookManager
{

	private TeldatiaFacebookListener m_Listener;
	public string MyToken = string.Empty;
	
	public FBUserInfo MyFBUserInfo;

	/// <summary>
	/// Creates the plugin's manager and event-listener objects and hooks up logout cleanup. It then
	/// adopts the first TeldatiaFacebookListener in the scene, or creates one if there is none. The
	/// objects of any other listeners are destroyed, so exactly one listener receives results.
	/// </summary>
	private TeldatiaFacebookManager ()
	{

		new GameObject (typeof(FacebookManager).ToString ()).AddComponent<FacebookManager> ();
		new GameObject (typeof(FacebookEventListener).ToString ()).AddComponent<FacebookEventListener> ();
		FacebookManager.loggedOutEvent += LogOutReset;
		
		UnityEngine.Object[] fbListenerObj = GameObject.FindObjectsOfType (typeof(TeldatiaFacebookListener));
		
		if (fbListenerObj == null || fbListenerObj.Length == 0) {
			m_Listener = new GameObject (typeof(TeldatiaFacebookListener).ToString ()).AddComponent<TeldatiaFacebookListener> ();
		} else {
			m_Listener = (TeldatiaFacebookListener)fbListenerObj [0];
			for (int q=1; q<fbListenerObj.Length; ++q) {
				GameObject.Destroy (((TeldatiaFacebookListener)fbListenerObj [q]).gameObject);
			}
		}
	}
	
	/// <summary>
	/// Built by the static field initializer, so a single instance exists before Instance first
	/// returns it.
	/// </summary>
	static TeldatiaFacebookManager m_Instance = new TeldatiaFacebookManager ();
	public static TeldatiaFacebookManager Instance {
		get {
			return m_Instance;
		}
	}
	
	public static void FBLog (string iLog)
	{
		Debug.Log("FB Debug Log :--> "+iLog);
	}
	
	public void InitFacebook (string iAppID)
	{
		FacebookAndroid.init (iAppID);
	}
	
	/// <summary>
	/// Converts the permission flags to the string array the plugin expects; the result arrives
	/// through the listener's login handlers.
	/// </summary>
	public void LoginFacebook (FBTool.AppPermission iAppPermission)
	{
		FacebookAndroid.loginWithRequestedPermissions (FBTool.PermissionMixToStringArray(iAppPermission));
	}
	
	private void InitFacebookAndLogin (string iAppID,FBTool.AppPermission iAppPermission)
	{
		InitFacebook(iAppID);
		LoginFacebook(iAppPermission);
	}
	
	public void GetAccessToken ()
	{
			// Reports the cached token synchronously. The token is empty before any login or token
			// response and again after logout.
			m_Listener.GetAccessTokenEvent(MyToken);
	}
	
	public void GetAccessToken (Action<string> completionHandler)
	{
		m_Listener.GetAccessTokenEventList.Add(completionHandler);
		GetAccessToken ();
		
	}
	
	//***抓User圖片
	public void GetUserPicture (string iFBOpenID)
	{
		// The download coroutine runs on the listener, since this class is not a MonoBehaviour.
		m_Listener.StartCoroutine(UserPicture_Coroutine(iFBOpenID));
	}
	
	public void GetUserPicture (string iFBOpenID,Action<string,Texture2D> completionHandler)
	{
		m_Listener.GetUserPictureEventList.Add (completionHandler);
		GetUserPicture(iFBOpenID);
	}
	
	
	//***抓user資訊
	public void GetUserInfo ()
	{
		// Only a call with no cached info fetches from the Graph API using MyToken; later calls
		// answer from the cache until logout clears it.
		if (MyFBUserInfo == null) {
			m_Listener.StartCoroutine (GetUserInfo_Coroutine (MyToken));
		} else { 
			m_Listener.GetUserInfoEvent(MyFBUserInfo);
		}
	}
	
	public void GetUserInfo (Action<FBUserInfo> completionHandler)
	{
		// The handler is queued before GetUserInfo runs, because GetUserInfo may call it at once
		// when info is already cached.
		m_Listener.GetUserInfoEventList.Add (completionHandler);

		GetUserInfo ();
		
	}
	
	private IEnumerator GetUserInfo_Coroutine (string iToken)
	{
		
		String url = "https://graph.facebook.com/me?access_token=" + iToken;
		WWW www = new WWW (url);
		yield return www;
		// Caches the first parsed entry, then reports it.
		MyFBUserInfo = FBTool.JsonObjectToUserInfoStruct (Json.jsonDecode (www.text)) [0];
		m_Listener.GetUserInfoEvent(MyFBUserInfo);
	}
	
	//***登出Facebook
	public void LogOut ()
	{
		// Logs out only when a session exists; the plugin's logged-out event then runs LogOutReset
		// and notifies the listener.
		if (FacebookAndroid.isSessionValid ()) {
			FacebookAndroid.logout ();
		}
	}

	public void PlaceOrder(string iItemName){
		FacebookAndroid.placeOrder(iItemName, m_Listener.name, "OnPlaceOrderResponse");
	}
	
	public bool isLogin ()
	{
		return FacebookAndroid.isSessionValid ();
		
	}
	
	/// <summary>
	/// Clears cached login state, so the next GetUserInfo fetches again and GetAccessToken reports
	/// an empty token.
	/// </summary>
	private void LogOutReset ()
	{
		
		MyFBUserInfo = null;
		MyToken = string.Empty;
		
	}
	
	public void GetFriends ()
	{
		// The plugin calls GetFriends_CompletionHandler when the request finishes.
		Facebook.instance.getFriends(GetFriends_CompletionHandler);
	}
	
	public void GetFriends (Action<FBFrindeInfo[]> completionHandler)
	{
		
		m_Listener.GetFriendsEventList.Add (completionHandler);
		
		GetFriends();
	}
	
	private IEnumerator GetFriends_Coroutine (string iToken)
	{
		
		String url = "https://graph.facebook.com/me/friends?access_token=" + iToken;
		WWW www = new WWW (url);
		yield return www;
		
		m_Listener.GetFriendsEvent (FBTool.JsonObjectToFriendsStruct (Json.jsonDecode (www.text)));
	}
	
	private void GetFriends_CompletionHandler (string iError, object iResult)
	{
		if (iError != null) {
			FBLog (iError);
			// On error, subscribers and handlers receive null instead of an array.
			m_Listener.GetFriendsEvent (null);
		}
		else {
			m_Listener.GetFriendsEvent (FBTool.JsonObjectToFriendsStruct (iResult));
		}				
	}
	
	// Post Message on Wall		 
	public void PostMessage_ui (TeldatiaFacebookPost iMessage)
	{
		// ui	
		FacebookAndroid.showPostMessageDialogWithOptions (iMessage.link, iMessage.name, iMessage.picture, iMessage.description);
		// Success is reported right after the dialog is shown, without waiting for the dialog's
		// outcome.
		m_Listener.PostMessage_uiEvent(true);
	}

	public void PostMessage_ui (TeldatiaFacebookPost iMessage,Action<bool> completionHandler)
	{
		m_Listener.PostMessage_uiEventList.Add(completionHandler);
		PostMessage_ui(iMessage);
	}
	
	public void PostMessage_api (TeldatiaFacebookPost iMessage)
	{
		Facebook.instance.postMessageWithLinkAndLinkToImage(iMessage.message, iMessage.link, iMessage.name, iMessage.picture,iMessage.description,PostMessage_api_CompletionHandler);
	}
	
	public void PostMessage_api (TeldatiaFacebookPost iMessage,Action<bool> completionHandler)
	{
		m_Listener.PostMessage_apiEventList.Add (completionHandler);
		PostMessage_api(iMessage);
	}
	
	private void PostMessage_api_CompletionHandler (string error, object result)
	{
		if (error != null) {
			Debug.LogError (error);
			m_Listener.PostMessage_apiEvent(false);
		}
		else {
			m_Listener.PostMessage_apiEvent(true);
		}				
	}
	
	//Post Image on album
	public void PostImage (Texture2D iTexture2D,string iMessage)
	{
		// Encodes the texture as JPEG at quality 75 before upload.
		JPGEncoder encoder = new JPGEncoder(iTexture2D,75);
		encoder.doEncoding();
		byte[] bytes = encoder.GetBytes();
		Facebook.instance.postImage(bytes, iMessage, PostImage_CompletionHandler);
	}
	
	public void PostImage (Texture2D iTexture2D,string iMessage,Action<bool> completionHandler)
	{
		m_Listener.PostImageEventList.Add (completionHandler);
		PostImage(iTexture2D,iMessage);
	}
	private void PostImage_CompletionHandler (string error, object result)
	{
		if (error != null) {
			Debug.LogError (error);
			m_Listener.PostImageEvent (false);
		} else {
			// Logs the upload result before reporting success.
			ResultLogger.logObject (result);
			m_Listener.PostImageEvent (true);
		}
	}
	
	public void InviteFriends (string iMessage)
	{
		Dictionary<string, string> argDic = new Dictionary<string, string> ();
		argDic.Add ("message", iMessage);
		// Opens the plugin's apprequests dialog with the message; no completion is reported to the
		// listener.
		FacebookAndroid.showDialog ("apprequests", argDic);
	}
	private IEnumerator UserPicture_Coroutine (string iFBOpenID)
	{
		
		String url = "http://graph.facebook.com/" + iFBOpenID + "/picture";
		WWW www = new WWW (url);
		yield return www;
		m_Listener.GetUserPictureEvent (iFBOpenID, www.texture);
	}
	
}
