/*
 * Wraps an Android native SDK reached through Unity's Java bridge, exposing registration and
 * event-tracking calls. The first access to Instance runs the constructor, which fetches the
 * current Unity activity and the SDK singleton into static fields shared by every call. Each
 * public method logs, then, only when the SDK object was obtained, posts its Java call as a
 * runnable to the activity's UI thread.
 */
using UnityEngine;

public class I2WSDK
{
	private static AndroidJavaObject _sdk;
	private static AndroidJavaObject _activity;

	protected I2WSDK ()
	{
		Debug.Log("I2WSDK constructed");
		
		AndroidJavaClass unityPlayer              = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		_activity                                 = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject context                 = _activity.Call<AndroidJavaObject>("getApplicationContext");
		
		AndroidJavaClass i2wAPI                   = new AndroidJavaClass("com.intowow.sdk.I2WAPI");
		_sdk                                      = i2wAPI.CallStatic<AndroidJavaObject> ("getInstance");
		
		Debug.Log("I2WSDK constructed done");
	}
	
	private static I2WSDK _instance = null;
	public static I2WSDK Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new I2WSDK();
			}
			return _instance;
		}
	}
	
	public void RegisterGCM(string sender)
	{
		Debug.Log("I2WSDK RegisterGCM");
		
		if (_sdk != null)
		{
			AndroidJavaRunnable runnable = () =>
			{
				_sdk.Call("registerGCM", sender);
			};
			// The call is queued on the Android UI thread rather than run on Unity's thread, so
			// the sender captured by the lambda is used only when the runnable executes.
			_activity.Call ("runOnUiThread", runnable);

		}
	}
	
	public void TrackOpen()
	{
		Debug.Log("I2WSDK TrackOpen");
		
		if (_sdk != null)
		{
			AndroidJavaRunnable runnable = () =>
			{
				_sdk.Call ("trackEvent", "open");
			};
			_activity.Call ("runOnUiThread", runnable);
		}
	}
	
	public void TrackEvent(string name)
	{
		Debug.Log("I2WSDK TrackEvent");
		
		if (_sdk != null)
		{
			AndroidJavaRunnable runnable = () =>
			{
				_sdk.Call ("trackEvent", name);
			};
			_activity.Call ("runOnUiThread", runnable);
		}	
	}
	
	public void TrackAdEvent (string advertiser, string campaign, string action)
	{
		Debug.Log("I2WSDK TrackAdEvent");
		
		if (_sdk != null)
		{
			AndroidJavaRunnable runnable = () =>
			{
				_sdk.Call ("trackAdEvent", advertiser, campaign, action);
			};
			_activity.Call ("runOnUiThread", runnable);
		}
	}
}
