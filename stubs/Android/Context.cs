// Stands in for the device's Java side: android.content.Context of the app.
namespace android.content
{
	public class Context
	{
		readonly string m_packageName;
		readonly android.content.res.Resources m_resources;
		readonly android.content.pm.PackageManager m_packageManager;

		/// <summary>
		/// Android's Context is abstract; this one is constructed from a package and label.
		/// </summary>
		public Context(string packageName, string label)
		{
			m_packageName = packageName;
			m_resources = new android.content.res.Resources(packageName);
			m_packageManager = new android.content.pm.PackageManager(packageName, label);
		}

		public string getPackageName()
		{
			return m_packageName;
		}

		public android.content.res.Resources getResources()
		{
			return m_resources;
		}

		public android.content.pm.PackageManager getPackageManager()
		{
			return m_packageManager;
		}
	}
}
