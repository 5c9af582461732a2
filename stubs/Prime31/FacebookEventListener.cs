// Stands in for the Facebook plug-in's event listener object: it logs the manager's events. The
// object is kept across scene loads.
using UnityEngine;

namespace Prime31
{
	public class FacebookEventListener : MonoBehaviour
	{
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		void Start()
		{
			FacebookManager.loginSucceededEvent += loginSucceeded;
			FacebookManager.loginFailedEvent += loginFailed;
			FacebookManager.loggedOutEvent += loggedOut;
		}

		void OnDestroy()
		{
			FacebookManager.loginSucceededEvent -= loginSucceeded;
			FacebookManager.loginFailedEvent -= loginFailed;
			FacebookManager.loggedOutEvent -= loggedOut;
		}

		void loginSucceeded()
		{
			Debug.Log("Facebook: loginSucceededEvent");
		}

		void loginFailed(string error)
		{
			Debug.Log("Facebook: loginFailedEvent: " + error);
		}

		void loggedOut()
		{
			Debug.Log("Facebook: loggedOutEvent");
		}
	}
}
