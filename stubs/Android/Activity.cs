// Stands in for the device's Java side: android.app.Activity.
namespace android.app
{
	public class Activity : android.content.Context
	{
		readonly android.content.Context m_applicationContext;

		public Activity(string packageName, string label) : base(packageName, label)
		{
			m_applicationContext = new android.content.Context(packageName, label);
		}

		public android.content.Context getApplicationContext()
		{
			return m_applicationContext;
		}

		/// <summary>There is one thread here: the runnable runs at once.</summary>
		public void runOnUiThread(UnityEngine.AndroidJavaRunnable runnable)
		{
			runnable();
		}
	}
}
