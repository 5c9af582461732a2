/*
 * Singleton that drives a Java GCM service object through Unity's Android bridge. Building the
 * instance creates a persistent GameObject named after TeldatiaGCMServiceListencer and carrying
 * that component. Register must run before EnableNotification, because it creates the Java service
 * object that notification setup calls; Unregister does nothing before then. A flag makes
 * EnableNotification and DisableNotification act only when the state actually changes.
 */
using UnityEngine;

public class TeldatiaGCMService  {
	/// <summary>
	/// Singleton
	/// </summary>
	private static TeldatiaGCMService mInstance = new TeldatiaGCMService ();
	public static TeldatiaGCMService Instance
	{
		get
		{
			return mInstance;
		}
	}
	
	GameObject mTeldatiaGCMServiceObject;
	
	private TeldatiaGCMService()
	{
		mTeldatiaGCMServiceObject = new GameObject(typeof(TeldatiaGCMServiceListencer).Name);
		// Keeps the listener alive across scene loads.
		Object.DontDestroyOnLoad(mTeldatiaGCMServiceObject);
		mTeldatiaGCMServiceObject.AddComponent<TeldatiaGCMServiceListencer>();
	}
	
	//使否有使用Notification 服務
	bool mUseNotificationService = false;
	
	/// <summary>
	/// Create teldatia G C M service.
	/// </summary>
	/// <param name='iTeldatiaGCMServiceID'>
	/// 於Website上取得的GCM服務ID
	/// </param>
	AndroidJavaObject mTeldatiaGCMService;
	/// <summary>
	/// The Java object is created once; later calls with a different ID reuse the first object.
	/// </summary>
	void CreateTeldatiaGCMService(string iTeldatiaGCMServiceID)
	{
		if(mTeldatiaGCMService == null)
		{
			// The intent service object is handed to the service constructor along with the ID.
			AndroidJavaObject tServiceIntent = new AndroidJavaObject("com.teldatia.android.gcm.TeldatiaUnityIntentService");
			mTeldatiaGCMService = new AndroidJavaObject("com.teldatia.android.gcm.TeldatiaGCMService",iTeldatiaGCMServiceID,tServiceIntent);
		}
	}
	
	/// <summary>
	/// Register the specified iTeldatiaGCMServiceID.
	/// 透過此方法註冊GCM服務
	/// </summary>
	/// <param name='iTeldatiaGCMServiceID'>
	/// 於Website上取得的GCM服務ID
	/// </param>
	public void Register (string iTeldatiaGCMServiceID) {
		CreateTeldatiaGCMService(iTeldatiaGCMServiceID);
		AndroidJavaObject tApplicationContext = GetUnityPlayerApplicationContext();
		mTeldatiaGCMService.Call("Register",tApplicationContext);
	}
	
	/// <summary>
	/// Unregister this instance.
	/// </summary>
	public void Unregister () {
		// No Java object exists until Register, so there is nothing to unregister.
		if(mTeldatiaGCMService == null) return;
		AndroidJavaObject tApplicationContext = GetUnityPlayerApplicationContext();
		mTeldatiaGCMService.Call("Unregister",tApplicationContext);
	}
	
	/// <summary>
	/// Enables the notification.
	/// 啟動通知服務,使用後會自動於狀態面板上啟動通知
	/// </summary>
	/// <param name='iAndroidPackageName'>
	/// 手機上的應用程式名稱
	/// </param>
	public void EnableNotification (string iAndroidPackageName) {
		if(mUseNotificationService) return;
		
		// Any exception, including the null service object when Register has not run, is logged
		// and swallowed, and the flag stays false.
		try
		{
			AndroidJavaObject tApplicationContext = GetUnityPlayerApplicationContext();
			AndroidJavaObject tResources = tApplicationContext.Call<AndroidJavaObject>("getResources");
			// Android's getIdentifier returns 0 when the package has no drawable named app_icon.
			int tIconRes = tResources.Call<int>("getIdentifier","app_icon", "drawable", iAndroidPackageName);
			
			AndroidJavaObject tPackageManager = tApplicationContext.Call<AndroidJavaObject>("getPackageManager");
			// Throws on a package name that is not installed, which lands in the catch below.
			AndroidJavaObject tPackageInfo = tPackageManager.Call<AndroidJavaObject>("getApplicationInfo",iAndroidPackageName, 0);
			AndroidJavaObject tApplicationLabel = tPackageManager.Call<AndroidJavaObject>("getApplicationLabel",tPackageInfo);
			string tProductsName = tApplicationLabel.Call<string>("toString");
			
			mTeldatiaGCMService.Call("SetNotification",tApplicationContext,tIconRes,tProductsName);
			mUseNotificationService = true;
		}
		catch(System.Exception pError){Debug.Log("EnableNotification ERROR : "+ pError);}
	}
	
	/// <summary>
	/// Disables the notification.
	/// 關閉通知服務
	/// </summary>
	public void DisableNotification () {
		if(!mUseNotificationService) return;
		AndroidJavaObject tApplicationContext = GetUnityPlayerApplicationContext();
		// Disabling calls the intent service class statically with icon 0 and an empty name
		// instead of going through mTeldatiaGCMService.
		AndroidJavaClass tIntentService = new AndroidJavaClass ("com.teldatia.android.gcm.TeldatiaUnityIntentService");
		tIntentService.CallStatic("SetNotification", 0, string.Empty);
		mUseNotificationService = false;
	}
	
	/// <summary>
	/// Reaches the context through UnityPlayer.currentActivity on each call.
	/// </summary>
	private AndroidJavaObject GetUnityPlayerApplicationContext()
	{
		AndroidJavaClass tUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject tActivity = tUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject tApplicationContext = tActivity.Call<AndroidJavaObject>("getApplicationContext");
		
		return tApplicationContext; 
	}
}
