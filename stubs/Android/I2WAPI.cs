// Stands in for the Intowow ad and analytics SDK (com.intowow.sdk.I2WAPI): prints what it is given.
using System;

namespace com.intowow.sdk
{
	public class I2WAPI
	{
		static readonly I2WAPI s_instance = new I2WAPI();

		I2WAPI() { }

		public static I2WAPI getInstance()
		{
			return s_instance;
		}

		public void trackEvent(string name)
		{
			Console.WriteLine("[I2WAPI] trackEvent " + name);
		}

		public void trackAdEvent(string advertiser, string campaign, string action)
		{
			Console.WriteLine("[I2WAPI] trackAdEvent advertiser=" + advertiser + " campaign=" + campaign + " action=" + action);
		}

		public void registerGCM(string sender)
		{
			Console.WriteLine("[I2WAPI] registerGCM " + sender);
		}
	}
}
