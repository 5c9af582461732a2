/*
 * Receives string callbacks by method name and forwards each to a matching static delegate, so
 * handlers are shared by every instance and survive scene loads.
 */
using UnityEngine;

public class TeldatiaGCMServiceListencer  : MonoBehaviour {
	public static GCMEventHendle OnRegistered;
	public static GCMEventHendle OnUnregistered;
	public static GCMEventHendle OnMessage;
	public static GCMEventHendle OnDeletedMessages;
	public static GCMEventHendle OnError;
	public static GCMEventHendle OnRecoverableError;

	/* GCM call Unity Native Function */
	void onRegistered (string iRegistrationId) {
		InvokeEvent(OnRegistered, iRegistrationId);
	}

	void onUnregistered (string iRegistrationId) {
		InvokeEvent(OnUnregistered, iRegistrationId);
	}

	void onMessage (string iMessage) {
		InvokeEvent(OnMessage, iMessage);
	}

	void onDeletedMessages (string iTotal) {
		InvokeEvent(OnDeletedMessages, iTotal);
	}

	void onError (string iError) {
		InvokeEvent(OnError, iError);
	}

	void onRecoverableError (string iErrorID) {
		InvokeEvent(OnRecoverableError, iErrorID);
	}

	/// <summary>
	/// Events with no handler assigned are ignored.
	/// </summary>
	private void InvokeEvent (GCMEventHendle iGCMEventHendle, string iArgs) {
		if (iGCMEventHendle != null) iGCMEventHendle(iArgs);
	}

	/// <summary>
	/// Every callback carries a single string payload.
	/// </summary>
	public delegate void GCMEventHendle(string iArgs );
}
