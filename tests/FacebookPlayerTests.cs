/*
 * Runs the Facebook test panel and the startup Test scene in a separate player process. The
 * process is sent text commands such as tap, type, wait and send, and the test reads the screen
 * lines each command returns and the collected output. Label finds a button or field by the start
 * of its text and returns that text without its trailing position. The first test presses every
 * panel button in turn, the second feeds the listener messages as if they came from Java, and the
 * third checks push registration at startup.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The Facebook test panel and the messages the Java side sends it, through the player.</summary>
public class FacebookPlayerTests
{
    static string Label(List<string> screen, string start)
    {
        foreach (string line in screen)
            if (line.StartsWith("  [button] " + start) || line.StartsWith("  [field] " + start)) return Regex.Replace(line.Substring(line.IndexOf(']') + 2), "  at \\(.*$", string.Empty);
        return null;
    }

    [Fact]
    public void TestPanel_EveryButtonReachesThePlugInAndTheLabelsShowTheAnswers()
    {
        using (PlayerProcess player = new PlayerProcess("FacebookTest"))
        {
            player.Send("tap YOUR_FACEBOOK_APP_ID");
            // The tap above focused the field, so the typed text replaces its placeholder and the
            // field is still marked focused.
            Assert.Equal("1234567890 (focused)", Label(player.Send("type 1234567890"), "1234567890"));
            player.Send("tap Init FB");
            Assert.Contains("init app id 1234567890", player.Output);
            player.Send("tap Login");
            Assert.Equal("isLogin = True", Label(player.Send("wait 0.2"), "isLogin"));
            player.Send("tap Get user info");
            List<string> screen = player.Send("wait 0.1");
            Assert.Equal("UserInfo : Email = alex.sample@example.com, id = 100000000000001", Label(screen, "UserInfo"));
            player.Send("tap Get friends");
            Assert.Equal("Friend_1_ID = 100000000000002   Friend_2_ID = 100000000000003", Label(player.Send("wait 0.1"), "Friend_1_ID"));
            player.Send("tap Get User Picture");
            Assert.Contains(player.Send("wait 0.1"), l => l.StartsWith("  FacebookTest     gui texture picture_100000000000001 50x50"));
            foreach (string post in new[] { "Post Message api", "Post Message ui", "Post Image(no Web)" })
            {
                player.Send("tap " + post);
                // The expected label is built from the button text: "Post Message api" becomes
                // "PostMessage_api_Response", and "Post Image(no Web)" becomes
                // "PostImage_Response".
                Assert.Equal("LattActionFunction = " + post.Replace(" Message ", "Message_").Replace("Post Image(no Web)", "PostImage") + "_Response", Label(player.Send("wait 0.1"), "LattActionFunction"));
            }
            Assert.Matches("posted image \\(\\d+ bytes JPEG\\)", player.Output);
            screen = player.Send("tap GetAccessToken");
            Assert.Matches("^Token = \\w{10}$", Label(screen, "Token"));
            player.Send("tap Invite Friends");
            Assert.Contains("apprequests dialog: message=請加入我們 ** Test **", player.Output);
            player.Send("tap ItemName");
            player.Send("type Sword");
            player.Send("tap Buy it");
            player.Send("wait 0.1");
            Assert.Matches("PlaceOrder_Response = false;[^;\\n]+\\n", player.Output);
            player.Send("tap Log out");
            screen = player.Send("wait 0.1");
            Assert.Equal("isLogin = False", Label(screen, "isLogin"));
            // The ?? chain yields the first of these labels still shown, so null means logging out
            // cleared all four answers.
            Assert.Null(Label(screen, "Token") ?? Label(screen, "UserInfo") ?? Label(screen, "Friend_1_ID") ?? Label(screen, "LattActionFunction"));
            player.Send("tap Log out");
            // The second Log out is made while already logged out and must not log out again.
            Assert.Single(Regex.Matches(player.Output, "logged out"));
            player.Send("tap Exit");
            Assert.Contains("[Application] Quit", player.Output);
        }
    }

    [Fact]
    public void JavaMessages_ReachTheListenerAndThePanelShowsWhatItWaitsFor()
    {
        using (PlayerProcess player = new PlayerProcess("FacebookTest"))
        {
            player.Send("send TeldatiaFacebookListener OnLoginFacebookResponse true;JAVA-TOKEN-123");
            // The panel shows only the first ten characters of a token: "JAVA-TOKEN-123" shows as
            // "JAVA-TOKEN", and below, "OTHER-TOKEN-456" shows as "OTHER-TOKE".
            Assert.Equal("Token = JAVA-TOKEN", Label(player.Send("tap GetAccessToken"), "Token"));
            player.Send("send TeldatiaFacebookListener OnGetAccessTokenResponse OTHER-TOKEN-456");
            Assert.Equal("Token = OTHER-TOKE", Label(player.Send("tap GetAccessToken"), "Token"));
            player.Send("send TeldatiaFacebookListener OnPlaceOrderResponse false;not paid");
            Assert.Contains("PlaceOrder_Response = false;not paid", player.Output);
            player.Send("send TeldatiaFacebookListener OnLogOutFacebookResponse");
            Assert.Null(Label(player.Send("wait 0.1"), "Token"));
            foreach (string message in new[] { "OnGetUserInfoResponse id,7,email,a@example.com", "OnGetFriendsResponse id,1,name,A;id,2,name,B", "OnPostMessage_apiResponse 1_2", "OnPostMessage_uiResponse 1_3" })
                player.Send("send TeldatiaFacebookListener " + message);
            Assert.DoesNotContain("Exception", player.Output);
            Assert.DoesNotContain("no receiver", player.Output);
        }
    }

    [Fact]
    public void TestScene_RegistersForPushAndLogsTheForeignPackagesError()
    {
        // Runs the Test scene with no prefs, sends one push message and collects the whole output.
        string output = PlayerProcess.Run("Test", null, "send TeldatiaGCMServiceListencer onMessage hello");
        Assert.Contains("EnableNotification ERROR : UnityEngine.AndroidJavaException: android.content.pm.PackageManager$NameNotFoundException: com.teldatia.funcatcher.zhtw", output);
        Assert.Matches("onRegistered:APA91\\w+", output);
        Assert.Contains("onMessage:hello", output);
        // The enable call for the foreign package fails with the error above, and notifications
        // are never turned on.
        Assert.DoesNotContain("notifications on", output);
    }
}
