// Stands in for Facebook's Graph server, which the engine's WWW asks in process for any URL on
// graph.facebook.com: /me?access_token=T gives the account (for the open session's token) and
// /ID/picture a placeholder picture of the account or a friend. Anything else is an error.
using System;
using UnityEngine;

namespace Prime31
{
	public static class FacebookGraph
	{
		// Returns the error (null on success); text is the answer's body, texture the picture.
		public static string Answer(string url, out string text, out Texture2D texture)
		{
			text = string.Empty;
			texture = null;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.Host != "graph.facebook.com")
				return "404 Not Found";

			string[] path = uri.AbsolutePath.Trim('/').Split('/');
			if (path.Length == 1 && path[0] == "me")
			{
				string token = QueryValue(uri.Query, "access_token");
				if (FacebookAccount.SessionOpen && token == FacebookAccount.Token)
				{
					text = FacebookAccount.MeJson();
					return null;
				}
				string message = "Invalid OAuth access token.";
				text = "{\"error\":{\"message\":\"" + message + "\",\"type\":\"OAuthException\",\"code\":190}}";
				return message;
			}
			if (path.Length == 2 && path[1] == "picture" && FacebookAccount.Knows(path[0]))
			{
				texture = new Texture2D(50, 50);
				texture.name = "picture_" + path[0];
				return null;
			}
			return "404 Not Found";
		}

		static string QueryValue(string query, string key)
		{
			foreach (string pair in query.TrimStart('?').Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0 && pair.Substring(0, eq) == key)
					return Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
			return null;
		}
	}
}
