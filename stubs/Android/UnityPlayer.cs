// Stands in for the device's Java side: Unity's player activity holder (com.unity3d.player.UnityPlayer).
namespace com.unity3d.player
{
	public class UnityPlayer
	{
		/// <summary>The running activity; the player sets it at start.</summary>
		public static android.app.Activity currentActivity;

		/// <summary>Java calling a script by object name; delivered on the next frame.</summary>
		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			UnityEngine.PlayerLoop.UnitySendMessage(objectName, methodName, message);
		}
	}
}
