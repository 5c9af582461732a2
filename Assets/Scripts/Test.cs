/*
 * Sample component that, on Start, points every listener event at a method logging its payload,
 * then registers and enables notifications. The handlers are assigned before Register so they are
 * in place for the registration callback.
 */
using UnityEngine;

public class Test : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Plain assignment replaces any handlers set earlier on these static fields.
		TeldatiaGCMServiceListencer.OnRegistered		= 	new TeldatiaGCMServiceListencer.GCMEventHendle(onRegistered);
		TeldatiaGCMServiceListencer.OnUnregistered		=	new TeldatiaGCMServiceListencer.GCMEventHendle(onUnregistered);
		TeldatiaGCMServiceListencer.OnMessage			=	new TeldatiaGCMServiceListencer.GCMEventHendle(onMessage);					
		TeldatiaGCMServiceListencer.OnDeletedMessages	=	new TeldatiaGCMServiceListencer.GCMEventHendle(onDeletedMessages);			
		TeldatiaGCMServiceListencer.OnError				=	new TeldatiaGCMServiceListencer.GCMEventHendle(onError);					
		TeldatiaGCMServiceListencer.OnRecoverableError	=	new TeldatiaGCMServiceListencer.GCMEventHendle(onRecoverableError);			

		// Register comes before EnableNotification, which needs the Java object it creates.
		TeldatiaGCMService.Instance.Register("YOUR_GCM_SERVICE_ID");
		// The package name is used to look up the app icon and label, so it must match an
		// installed package.
		TeldatiaGCMService.Instance.EnableNotification("com.teldatia.funcatcher.zhtw");
	}

	void onRegistered (string iRegistrationId) {
		Debug.Log("onRegistered:"+iRegistrationId);
	}

	void onUnregistered (string iRegistrationId) {
		Debug.Log("onUnregistered:"+iRegistrationId);
	}

	void onMessage (string iMessage) {
		Debug.Log("onMessage:"+iMessage);
	}

	void onDeletedMessages (string iTotal) {
		Debug.Log("onDeletedMessages:"+iTotal);
	}

	void onError (string iError) {
		Debug.Log("onError:"+iError);
	}

	void onRecoverableError (string iErrorID) {
		Debug.Log("onRecoverableError:"+iErrorID);
	}

	void OnApplicationQuit () {

	}
}
