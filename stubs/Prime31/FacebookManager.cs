// Stands in for the Facebook plug-in's manager object: the static events the plug-in raises when a
// login succeeds or fails and when the session is closed. The object is kept across scene loads.
using System;
using UnityEngine;

namespace Prime31
{
	public class FacebookManager : MonoBehaviour
	{
		public static event Action loginSucceededEvent;
		public static event Action<string> loginFailedEvent;
		public static event Action loggedOutEvent;

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		internal static void RaiseLoginSucceeded()
		{
			if (loginSucceededEvent != null)
				loginSucceededEvent();
		}

		internal static void RaiseLoggedOut()
		{
			if (loggedOutEvent != null)
				loggedOutEvent();
		}
	}
}
