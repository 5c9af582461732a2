// Stands in for the Facebook plug-in's Android calls: init, login (a session opens two frames
// later with a new access token), the token, logout, the feed and request dialogs (printed), and
// payments, which this stand-in never takes: every order is answered unpaid on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class FacebookAndroid
	{
		public static void init(string appId)
		{
			Debug.Log("Facebook: init app id " + appId);
		}

		public static void loginWithRequestedPermissions(string[] permissions)
		{
			Debug.Log("Facebook: login requested with permissions [" + string.Join(", ", permissions ?? new string[0]) + "]");
			PlayerLoop.Post(() =>
			{
				FacebookAccount.OpenSession();
				Debug.Log("Facebook: session opened");
				FacebookManager.RaiseLoginSucceeded();
			}, 2);
		}

		public static string getAccessToken()
		{
			return FacebookAccount.Token ?? string.Empty;
		}

		public static bool isSessionValid()
		{
			return FacebookAccount.SessionOpen;
		}

		public static void logout()
		{
			FacebookAccount.CloseSession();
			Debug.Log("Facebook: logged out");
			FacebookManager.RaiseLoggedOut();
		}

		public static void showPostMessageDialogWithOptions(string link, string name, string picture, string caption)
		{
			Debug.Log("Facebook: feed dialog: link=" + link + " name=" + name + " picture=" + picture + " caption=" + caption);
		}

		public static void showDialog(string dialogType, Dictionary<string, string> parameters)
		{
			string fields = string.Empty;
			if (parameters != null)
				foreach (KeyValuePair<string, string> p in parameters)
					fields += " " + p.Key + "=" + p.Value;
			Debug.Log("Facebook: " + dialogType + " dialog:" + fields);
		}

		public static void placeOrder(string itemName, string callbackObjectName, string callbackMethodName)
		{
			Debug.Log("Facebook: payment dialog for item " + itemName);
			string reason = FacebookAccount.SessionOpen
				? "payment not completed: this stand-in takes no payments"
				: "payment not completed: no open session";
			PlayerLoop.UnitySendMessage(callbackObjectName, callbackMethodName, "false;" + reason);
		}
	}
}
