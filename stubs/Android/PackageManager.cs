// Stands in for the device's Java side: android.content.pm.PackageManager and ApplicationInfo.
using System;

namespace android.content.pm
{
	public class PackageManager
	{
		readonly string m_packageName;
		readonly string m_label;

		public PackageManager(string packageName, string label)
		{
			m_packageName = packageName;
			m_label = label;
		}

		/// <summary>Only the app's own package is known here.</summary>
		public ApplicationInfo getApplicationInfo(string packageName, int flags)
		{
			// The flags are ignored here; in Android they select extra data, such as metadata, to
			// fill in.
			if (packageName != m_packageName) throw new NameNotFoundException(packageName);
			return new ApplicationInfo(packageName, m_label);
		}

		public string getApplicationLabel(ApplicationInfo info)
		{
			return info.label;
		}

		/// <summary>Java: android.content.pm.PackageManager$NameNotFoundException.</summary>
		public class NameNotFoundException : Exception
		{
			public NameNotFoundException(string name) : base(name) { }
		}
	}

	public class ApplicationInfo
	{
		public string packageName;
		internal string label;

		public ApplicationInfo(string packageName, string label)
		{
			this.packageName = packageName;
			this.label = label;
		}
	}
}
