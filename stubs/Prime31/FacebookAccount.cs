// Stands in for Facebook's side of the plug-in: the one signed-in account (read from the embedded
// account.json) and the session a login opens. Internal: only the other stand-ins use it.
using System.Collections;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace Prime31
{
	internal static class FacebookAccount
	{
		static string s_json;

		// The open session's access token; null while no session is open.
		internal static string Token;

		internal static bool SessionOpen { get { return Token != null; } }

		internal static void OpenSession()
		{
			Token = "EAA" + RandomNumberGenerator.GetString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", 40);
		}

		internal static void CloseSession()
		{
			Token = null;
		}

		// The account as JSON text, friends included.
		static string AccountJson
		{
			get
			{
				if (s_json == null)
				{
					using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Prime31.account.json"))
					using (StreamReader r = new StreamReader(s))
						s_json = r.ReadToEnd();
				}
				return s_json;
			}
		}

		// The account as the Graph answers /me: without the friends list.
		internal static string MeJson()
		{
			JsonObject me = JsonNode.Parse(AccountJson).AsObject();
			me.Remove("friends");
			return me.ToJsonString();
		}

		internal static Hashtable Decoded()
		{
			return (Hashtable)MiniJSON.jsonDecode(AccountJson);
		}

		internal static string Id { get { return (string)Decoded()["id"]; } }

		// {"data": [{"id","name"}, ...]} as MiniJSON decodes it.
		internal static Hashtable Friends()
		{
			Hashtable result = new Hashtable();
			result["data"] = Decoded()["friends"];
			return result;
		}

		// The account's id or a friend's id.
		internal static bool Knows(string id)
		{
			if (id == Id)
				return true;
			foreach (Hashtable friend in (ArrayList)Decoded()["friends"])
				if ((string)friend["id"] == id)
					return true;
			return false;
		}
	}
}
