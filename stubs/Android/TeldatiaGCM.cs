// Stands in for the GCM push library (com.teldatia.android.gcm): registration answers come back
// to the listener object through UnityPlayer.UnitySendMessage on the next frame.
using System;
using System.Security.Cryptography;
using System.Text;

namespace com.teldatia.android.gcm
{
	public class TeldatiaUnityIntentService
	{
		public TeldatiaUnityIntentService() { }

		/// <summary>(0, "") turns the status-bar notices off; anything else turns them on.</summary>
		public static void SetNotification(int icon, string productName)
		{
			if (icon == 0 && string.IsNullOrEmpty(productName))
				Console.WriteLine("[GCM] notifications off");
			else
				Console.WriteLine("[GCM] notifications on icon=" + icon + " name=" + productName);
		}
	}

	public class TeldatiaGCMService
	{
		const string Listener = "TeldatiaGCMServiceListencer";

		readonly string m_senderId;
		readonly TeldatiaUnityIntentService m_intentService;
		string m_registrationId;

		public TeldatiaGCMService(string senderId, TeldatiaUnityIntentService intentService)
		{
			m_senderId = senderId;
			m_intentService = intentService;
		}

		public void Register(global::android.content.Context context)
		{
			Console.WriteLine("[GCM] Register sender=" + m_senderId + " package=" + context.getPackageName());
			m_registrationId = RegistrationId(context);
			com.unity3d.player.UnityPlayer.UnitySendMessage(Listener, "onRegistered", m_registrationId);
		}

		public void Unregister(global::android.content.Context context)
		{
			Console.WriteLine("[GCM] Unregister sender=" + m_senderId + " package=" + context.getPackageName());
			string id = m_registrationId ?? RegistrationId(context);
			m_registrationId = null;
			com.unity3d.player.UnityPlayer.UnitySendMessage(Listener, "onUnregistered", id);
		}

		public void SetNotification(global::android.content.Context context, int icon, string productName)
		{
			Console.WriteLine("[GCM] SetNotification package=" + context.getPackageName() + " icon=" + icon + " name=" + productName);
			TeldatiaUnityIntentService.SetNotification(icon, productName);
		}

		string RegistrationId(global::android.content.Context context)
		{
			// On Android, GCM registration ids come from Google's servers; here the id is a hash
			// of sender and package, the same on every run.
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(m_senderId + "@" + context.getPackageName()));
			return "APA91" + Convert.ToHexString(hash, 0, 16);
		}
	}
}
