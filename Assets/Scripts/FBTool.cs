using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;

using System.Reflection;

public class FBTool
{
	public FBTool()
	{

	}

	public static void FBToolLog(string iLog)
	{
#if UNITY_EDITOR
		Debug.Log(iLog);
#endif
	}

	public enum AppPermission : ulong
	{
		Non = 0,
		read_friendlists = 1 << 0,
		read_insights = 1 << 1,
		read_mailbox = 1 << 2,
		read_requests = 1 << 3,
		read_stream = 1 << 4,
		xmpp_login = 1 << 5,
		ads_management = 1 << 6,
		create_event = 1 << 7,
		manage_friendlists = 1 << 8,
		manage_notifications = 1 << 9,
		offline_access = 1 << 10,
		user_online_presence = 1 << 11,
		friends_online_presence = 1 << 12,
		publish_checkins = 1 << 13,
		publish_stream = 1 << 14,
		rsvp_event = 1 << 15,
		publish_actions = 1 << 16,
		user_about_me = 1 << 17,
		user_activities = 1 << 18,
		user_birthday = 1 << 19,
		user_checkins = 1 << 20,
		user_education_history = 1 << 21,
		user_events = 1 << 22,
		user_groups = 1 << 23,
		user_hometown = 1 << 24,
		user_interests = 1 << 25,
		user_likes = 1 << 26,
		user_location = 1 << 27,
		user_notes = 1 << 28,
		user_photo_video_tags = 1 << 29,
		user_photos = 1 << 30,
		user_questions = (ulong)1 << 31,
		user_relationships = (ulong)1 << 32,
		user_relationship_details = (ulong)1 << 33,
		user_religion_politics = (ulong)1 << 34,
		user_status = (ulong)1 << 35,
		user_videos = (ulong)1 << 36,
		user_website = (ulong)1 << 37,
		user_work_history = (ulong)1 << 38,
		email = (ulong)1 << 39,
		friends_birthday = (ulong)1 << 40,
		PERMISSION_ALL = ((ulong)1 << 41) - 1,
	}

	public static FBUserInfo[] JsonObjectToUserInfoStruct(object iJsonDecodeObj)
	{
		List<FBUserInfo> _ret = new List<FBUserInfo>();
		if (iJsonDecodeObj.GetType() != typeof(Hashtable))
		{
			FBTool.FBToolLog("iJsonDecodeObj type :" + iJsonDecodeObj.GetType().ToString());
			FBTool.FBToolLog("Tool JsonObjectToUserInfoStruct Type Error");
			return _ret.ToArray();
		}

		_ret.Add(SetStructValue<FBUserInfo>((Hashtable)iJsonDecodeObj));

		return _ret.ToArray();
	}

	static ArrayList CheckFriendsJsonObjCorrect(object iJsonDecodeObj)
	{
		if (iJsonDecodeObj.GetType() != typeof(Hashtable))
		{
			return null;
		}
		Hashtable temp = (Hashtable)iJsonDecodeObj;
		if (!temp.ContainsKey("data"))
		{
			return null;
		}

		if (temp["data"].GetType() != typeof(ArrayList))
		{
			return null;
		}

		return (ArrayList)temp["data"];
	}

	public static FBFrindeInfo[] JsonObjectToFriendsStruct(object iJsonDecodeObj)
	{
		List<FBFrindeInfo> _ret = new List<FBFrindeInfo>();

		ArrayList temp = CheckFriendsJsonObjCorrect(iJsonDecodeObj);

		if (temp == null)
		{
			FBTool.FBToolLog("iJsonDecodeObj type :" + iJsonDecodeObj.GetType().ToString());
			FBTool.FBToolLog("Tool JsonObjectToFriendsStruct Type Error");
			return _ret.ToArray();
		}

		for (int i = 0; i < temp.Count; i++)
		{
			Hashtable _tempHash = (Hashtable)temp[i];
			_ret.Add(SetStructValue<FBFrindeInfo>(_tempHash));
		}

		return _ret.ToArray();
	}

	static T SetStructValue<T>(Hashtable iHashtable)
	{
		ConstructorInfo _constructorInfo = typeof(T).GetConstructor(Type.EmptyTypes);
		object _temp = _constructorInfo.Invoke(null);

		Type _type = typeof(T);
		foreach (DictionaryEntry _Column in iHashtable)
		{
			try
			{

				if (_type.GetField((string)_Column.Key) != null)
				{
					FBTool.FBToolLog("Do SetValue  = Field :(" + _Column.Key + ") Set value :(" + _Column.Value + ")  ");
					_type.GetField((string)_Column.Key).SetValue(_temp, _Column.Value);
				}
			}
			catch (Exception e)
			{
				FBTool.FBToolLog("When Field :(" + _Column.Key + ") Set value :(" + _Column.Value + ") Error ");
				FBTool.FBToolLog(e.ToString());
			}
		}

		return (T)_temp;

	}


	public static T[] WebDataParser<T>(string iData)
	{
		string[] _splitData = iData.Split(';');

		if (_splitData.Length <= 0)
		{
			FBTool.FBToolLog("Error 請到網站區塊設定資料");
			return null;
		}

		List<T> _ret = new List<T>();
		foreach (string _setData in _splitData)
		{
			FBTool.FBToolLog(_setData);
			string[] _parameterized = _setData.Split(',');

			if (_parameterized.Length % 2 != 0)
			{
				FBTool.FBToolLog("Error 設定格式不正確 : Length = " + _parameterized.Length);
				continue;
			}

			ConstructorInfo _constructorInfo = typeof(T).GetConstructor(Type.EmptyTypes);
			object _temp = _constructorInfo.Invoke(null);

			for (int i = 0; i < _parameterized.Length; i += 2)
			{
				try
				{
					if (typeof(T).GetField(_parameterized[i]) != null)
						typeof(T).GetField(_parameterized[i]).SetValue(_temp, _parameterized[i + 1]);
				}
				catch (Exception e)
				{
					FBTool.FBToolLog("Error 錯誤資料結構：" + _parameterized[i] + "," + _parameterized[i + 1]);
					FBTool.FBToolLog(e.ToString());
				}
			}

			_ret.Add((T)_temp);
		}

		return _ret.ToArray();

	}

	public static string[] PermissionMixToStringArray(AppPermission iAppPermissionMixCode)
	{
		ulong _perMixCode = (ulong)iAppPermissionMixCode;

		ulong _checkPer = 0x1;

		ArrayList _permissionStrings = new ArrayList();

		//from Array 0 ,check Bit 0 until 63
		for (int i = 0; i < 64; i++)
		{
			if ((_perMixCode & _checkPer) == (Math.Pow(2, i)))
			{
				string _per = Enum.GetName(typeof(AppPermission), _checkPer);
				FBTool.FBToolLog(" Permission :" + _per);
				if (_per != null)
					_permissionStrings.Add(_per);
				else
				{
					FBTool.FBToolLog("FB login AppPermission Error");
					return new string[0];
				}
			}

			_checkPer <<= 1;

		}

		if (_permissionStrings.Count >= 1)
			return (string[])_permissionStrings.ToArray(typeof(string));

		else
			return new string[0];
	}

	public static string PermissionToJSON(AppPermission iAppPermission)
	{
		if (iAppPermission == AppPermission.Non)
			return string.Empty;

		FBTool.FBToolLog(iAppPermission.ToString());
		string _json = "{scope:'";
		string _scopePermission = string.Empty;

		ulong _oneBit = 0x1;
		ulong _data = (ulong)iAppPermission;
		for (int i = 0; i < 64; i++)
		{
			if (((_data >> i) & _oneBit) == 0x1)
			{
				string _per = Enum.GetName(typeof(AppPermission), _oneBit << i);
				FBTool.FBToolLog(_per);

				if (_per != null)
					_scopePermission += "," + _per;
			}
		}

		_scopePermission = _scopePermission.Remove(0, 1);

		_scopePermission += "'}";

		_json += _scopePermission;
		return _json;
	}
}
