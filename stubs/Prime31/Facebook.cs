// Stands in for the Facebook plug-in's Graph requests: the friends list, a feed post with a link
// and a photo upload. Each answers (error, result) on the next frame: an error and null without an
// open session, else the result as MiniJSON decodes it.
using System;
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// Posts go nowhere: a post that passes the checks is only logged and answered with a made-up
	/// id, the account id, an underscore and 15 random digits, where the real plug-in sends a Graph
	/// request.
	/// </summary>
	public class Facebook
	{
		static Facebook s_instance;

		public static Facebook instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new Facebook();
				return s_instance;
			}
		}

		public void getFriends(Action<string, object> completionHandler)
		{
			Debug.Log("Facebook: get friends");
			if (!FacebookAccount.SessionOpen)
				Answer(completionHandler, "getFriends failed: no open session", null);
			else
				Answer(completionHandler, null, FacebookAccount.Friends());
		}

		public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
		{
			if (!FacebookAccount.SessionOpen)
			{
				Answer(completionHandler, "post failed: no open session", null);
				return;
			}
			Debug.Log("Facebook: posted message=" + message + " link=" + link + " name=" + linkName + " picture=" + linkToImage + " caption=" + caption);
			Answer(completionHandler, null, NewPostId());
		}

		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			if (!FacebookAccount.SessionOpen)
			{
				Answer(completionHandler, "postImage failed: no open session", null);
				return;
			}
			int n = image == null ? 0 : image.Length;
			if (n < 4 || image[0] != 0xFF || image[1] != 0xD8 || image[n - 2] != 0xFF || image[n - 1] != 0xD9)
			{
				Answer(completionHandler, "postImage failed: the image is not a JPEG", null);
				return;
			}
			Debug.Log("Facebook: posted image (" + n + " bytes JPEG) message=" + message);
			Answer(completionHandler, null, NewPostId());
		}

		static Hashtable NewPostId()
		{
			Hashtable result = new Hashtable();
			result["id"] = FacebookAccount.Id + "_" + RandomNumberGenerator.GetString("0123456789", 15);
			return result;
		}

		static void Answer(Action<string, object> completionHandler, string error, object result)
		{
			if (error != null)
				Debug.Log("Facebook: " + error);
			if (completionHandler != null)
				PlayerLoop.Post(() => completionHandler(error, result));
		}
	}
}
