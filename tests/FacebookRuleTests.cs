/*
 * Checks the Facebook helper parsers, the permission flags, and the manager and listener inside
 * the test process, with Setup run before each test through the constructor. Some tests log in and
 * out through the plug-in and run frames so that queued answers arrive; others raise listener
 * messages directly. Handlers added to the listener's static events are removed in finally blocks,
 * because those events are shared by every test.
 */
using System;
using System.Collections;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;
using static InProcess;
using P = FBTool.AppPermission;

public class FacebookRuleTests
{
    public FacebookRuleTests() { Setup(); }

    /// <summary>
    /// Formats friends as id,name pairs joined by semicolons, so a missing name leaves a trailing
    /// comma.
    /// </summary>
    static string Friends(FBFrindeInfo[] friends)
    {
        return string.Join(";", friends.Select(f => f.id + "," + f.name));
    }

    [Fact]
    public void WebDataSkipsOddEntriesAndUnknownFields()
    {
        // Trace: "id,1,name,A" gives 1,A; "id,2" gives id 2 with no name; "name,B,odd" has an odd
        // count and is dropped; "nick,x,id,3" keeps id 3 and skips nick; the empty last entry adds
        // nothing.
        FBFrindeInfo[] friends = FBTool.WebDataParser<FBFrindeInfo>("id,1,name,A;id,2;name,B,odd;nick,x,id,3;");
        Assert.Equal("1,A;2,;3,", Friends(friends));
    }

    [Fact]
    public void GraphObjectsOfTheWrongShapeGiveEmptyArrays()
    {
        // The second friend's id is a number, not a string, so the id is left empty while the name
        // is kept and the unknown x key is ignored.
        object friends = MiniJSON.jsonDecode("{\"data\":[{\"id\":\"1\",\"name\":\"A\"},{\"id\":5,\"name\":\"B\",\"x\":\"y\"}]}");
        Assert.Equal("1,A;,B", Friends(FBTool.JsonObjectToFriendsStruct(friends)));
        // A bare list, a table without data, and data that is not a list each give an empty array
        // rather than an error.
        Assert.Empty(FBTool.JsonObjectToFriendsStruct(new ArrayList()));
        Assert.Empty(FBTool.JsonObjectToFriendsStruct(new Hashtable { { "id", "1" } }));
        Assert.Empty(FBTool.JsonObjectToFriendsStruct(new Hashtable { { "data", "1" } }));

        FBUserInfo me = FBTool.JsonObjectToUserInfoStruct(MiniJSON.jsonDecode("{\"id\":\"7\",\"name\":\"Me\",\"email\":\"m@x\"}")).Single();
        Assert.Equal("7 Me m@x", me.id + " " + me.name + " " + me.email);
        Assert.Empty(FBTool.JsonObjectToUserInfoStruct(new ArrayList()));
    }

    /// <summary>
    /// email is named last although it is written first, so the names follow the flags' bit values
    /// rather than the written order; Non gives no names and an empty JSON string.
    /// </summary>
    [Theory]
    [InlineData(P.user_about_me, "user_about_me")]
    [InlineData(P.email | P.read_stream | P.user_questions, "read_stream,user_questions,email")]
    [InlineData(P.Non, "")]
    public void PermissionsBecomeNamesInBitOrder(P permissions, string names)
    {
        Assert.Equal(names, string.Join(",", FBTool.PermissionMixToStringArray(permissions)));
        Assert.Equal(names == "" ? "" : "{scope:'" + names + "'}", FBTool.PermissionToJSON(permissions));
    }

    [Fact]
    public void AllPermissionsGiveAll41Names()
    {
        string[] all = FBTool.PermissionMixToStringArray(P.PERMISSION_ALL);
        Assert.Equal(41, all.Distinct().Count());
        Assert.Equal("read_friendlists", all[0]);
        Assert.Equal("friends_birthday", all[40]);
        Assert.Equal("{scope:'" + string.Join(",", all) + "'}", FBTool.PermissionToJSON(P.PERMISSION_ALL));
    }

    [Fact]
    public void AHandlerIsCalledOnceButTheEventEveryTime()
    {
        TeldatiaFacebookManager manager = TeldatiaFacebookManager.Instance;
        int events = 0, calls = 0;
        string got = null;
        TeldatiaFacebookListener.EventHandlerS onToken = s => events++;
        TeldatiaFacebookListener.GetAccessToken_Response += onToken;
        try
        {
            manager.MyToken = "abc";
            // A token is already cached, so the handler gets it at once; the second call has no
            // handler, yet the static event still fires for both calls.
            manager.GetAccessToken(s => { calls++; got = s; });
            manager.GetAccessToken();
            Assert.Equal(1, calls);
            Assert.Equal("abc", got);
            Assert.Equal(2, events);
        }
        finally { TeldatiaFacebookListener.GetAccessToken_Response -= onToken; }
    }

    [Fact]
    public void LoginCachesTheTokenWithNobodySubscribed()
    {
        // Logs out first so the login starts without a cached token; after three frames the answer
        // has been cached even though no listener event is subscribed.
        FacebookAndroid.logout();
        FacebookAndroid.loginWithRequestedPermissions(new[] { "email" });
        Frames(3);
        Assert.StartsWith("EAA", TeldatiaFacebookManager.Instance.MyToken);
    }

    [Fact]
    public void PanelTakesAFriendsListOfOneAndDrawsTheRest()
    {
        GameObject go = new GameObject("FacebookTest");
        go.AddComponent<GUITexture>();
        go.AddComponent<FacebookTest>();
        try
        {
            // One frame runs OnGUI, so GUI.Controls now lists the panel's buttons.
            Frames(1);
            Rect button = GUI.Controls.First(c => c.Text == "Get friends").Position;
            // GUI space has its origin at the top left and touches at the bottom left, so y is
            // flipped back; on a screen 480 high, a button centred at y 100 is tapped at y 380.
            PlayerLoop.Tap(new Vector2(button.center.x, Screen.height - button.center.y));
            Frames(2); // the panel's handler now waits for the friends
            ((TeldatiaFacebookListener)UnityEngine.Object.FindObjectOfType(typeof(TeldatiaFacebookListener))).GetFriendsEvent(new[] { new FBFrindeInfo { id = "1" } });
            string log = Capture(() => Frames(1));
            Assert.DoesNotContain("Exception", log);
            Assert.Contains(GUI.Controls, c => c.Text == "LattActionFunction = GetFriends_Response");
        }
        finally { UnityEngine.Object.DestroyImmediate(go); }
    }

    [Fact]
    public void LogoutClearsTheCachedTokenAndUser()
    {
        TeldatiaFacebookManager manager = TeldatiaFacebookManager.Instance;
        FacebookAndroid.logout();
        string loggedIn = null;
        TeldatiaFacebookListener.EventHandlerBoolAndMessage onLogin = (ok, token) => loggedIn = ok + ";" + token;
        TeldatiaFacebookListener.LoginFacebook_Response += onLogin;
        try
        {
            // Since the test logged out above, this login must cache a new token and also pass
            // true with that same token to the login event.
            FacebookAndroid.loginWithRequestedPermissions(new[] { "email" });
            Frames(3);
            Assert.StartsWith("EAA", manager.MyToken);
            Assert.Equal("True;" + manager.MyToken, loggedIn);

            FBUserInfo handed = null;
            // The user info is stored on the manager, and that same object is passed to the
            // handler.
            manager.GetUserInfo(info => handed = info);
            Frames(2);
            Assert.Equal("Alex J Sample", manager.MyFBUserInfo.name);
            Assert.Same(manager.MyFBUserInfo, handed);

            FacebookAndroid.logout();
            Assert.Equal("", manager.MyToken);
            Assert.Null(manager.MyFBUserInfo);
        }
        finally { TeldatiaFacebookListener.LoginFacebook_Response -= onLogin; }
    }

    [Fact]
    public void MessagesFromJavaReachTheListenersEvents()
    {
        TeldatiaFacebookManager manager = TeldatiaFacebookManager.Instance;
        manager.MyToken = string.Empty;
        string friends = null, login = null, order = null;
        TeldatiaFacebookListener.EventHandlerFriendInfo onFriends = f => friends = Friends(f);
        TeldatiaFacebookListener.EventHandlerBoolAndMessage onLogin = (ok, s) => login = ok + ";" + s;
        TeldatiaFacebookListener.EventHandlerBoolAndMessage onOrder = (ok, s) => order = ok + ";" + s;
        TeldatiaFacebookListener.GetFriends_Response += onFriends;
        TeldatiaFacebookListener.LoginFacebook_Response += onLogin;
        TeldatiaFacebookListener.PlaceOrder_Response += onOrder;
        try
        {
            // Messages sent this way are not delivered at once: the friends result stays null
            // until a frame runs, then all three arrive and the login answer also sets the cached
            // token.
            PlayerLoop.UnitySendMessage("TeldatiaFacebookListener", "OnGetFriendsResponse", "id,1,name,A;id,2,name,B");
            PlayerLoop.UnitySendMessage("TeldatiaFacebookListener", "OnLoginFacebookResponse", "true;tok");
            PlayerLoop.UnitySendMessage("TeldatiaFacebookListener", "OnPlaceOrderResponse", "false;why");
            Assert.Null(friends);
            Frames(1);
            Assert.Equal("1,A;2,B", friends);
            Assert.Equal("True;tok", login);
            Assert.Equal("tok", manager.MyToken);
            Assert.Equal("False;why", order);
        }
        finally
        {
            TeldatiaFacebookListener.GetFriends_Response -= onFriends;
            TeldatiaFacebookListener.LoginFacebook_Response -= onLogin;
            TeldatiaFacebookListener.PlaceOrder_Response -= onOrder;
        }
    }
}
