// Stands in for the device's Java side: android.content.res.Resources of the app.
using System;
using System.Security.Cryptography;
using System.Text;

namespace android.content.res
{
	public class Resources
	{
		readonly string m_packageName;

		public Resources(string packageName)
		{
			m_packageName = packageName;
		}

		/// <summary>A stable non-zero id for the app's own resources; 0 (not found) for another package.</summary>
		public int getIdentifier(string name, string defType, string defPackage)
		{
			if (defPackage != m_packageName) return 0;
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(defType + "/" + name));
			return 0x7f000000 | (BitConverter.ToInt32(hash, 0) & 0x00ffffff);
		}
	}
}
