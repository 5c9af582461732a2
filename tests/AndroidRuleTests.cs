/*
 * Drives the push-notification service and the ad SDK inside the test process, with Setup run
 * before each test and Capture returning what an action printed. The service test walks one
 * registration life in order: calls made before registering, an enable for another package,
 * register, unregister, then doubled enable and disable calls. At each step it checks the [GCM]
 * lines and the static listener callbacks. The SDK test checks that three calls reach the [I2WAPI]
 * log in the order they were made.
 */
using UnityEngine;
using Xunit;
using static InProcess;
using L = TeldatiaGCMServiceListencer;

public class AndroidRuleTests
{
    const string OwnPackage = "com.teldatia.casher.zhtw.normal.norvetro";

    public AndroidRuleTests() { Setup(); }

    // The service is one per process, so its whole life is one test.
    [Fact]
    public void GcmServiceIgnoresCallsOutOfTurnAndReportsEachStep()
    {
        TeldatiaGCMService gcm = TeldatiaGCMService.Instance;
        // The listener's callbacks are static and shared by every test, so the old ones are kept
        // here and put back in the finally block.
        L.GCMEventHendle oldRegistered = L.OnRegistered, oldUnregistered = L.OnUnregistered;
        string registered = null, unregistered = null;
        L.OnRegistered = id => registered = id;
        L.OnUnregistered = id => unregistered = id;
        try
        {
            // Nothing is registered yet, so unregistering and disabling must print no [GCM] line
            // and fire no callback, even after two frames.
            string early = Capture(() => { gcm.Unregister(); gcm.DisableNotification(); Frames(2); });
            Assert.DoesNotContain("[GCM]", early);
            Assert.Null(unregistered);

            string other = Capture(() => gcm.EnableNotification("com.teldatia.funcatcher.zhtw"));
            Assert.Contains("EnableNotification ERROR", other);
            Assert.Contains("android.content.pm.PackageManager$NameNotFoundException", other);

            string register = Capture(() => { gcm.Register("123"); Frames(1); });
            Assert.Contains("[GCM] Register sender=123 package=" + OwnPackage, register);
            Assert.StartsWith("APA91", registered);

            gcm.Unregister();
            Frames(1);
            Assert.Equal(registered, unregistered);

            string notices = Capture(() =>
            {
                gcm.EnableNotification(OwnPackage);
                // Each call is made twice; the single on line and single off line checked below
                // show that the repeats are ignored.
                gcm.EnableNotification(OwnPackage);
                gcm.DisableNotification();
                gcm.DisableNotification();
            });
            int on = notices.IndexOf("[GCM] notifications on icon=");
            Assert.True(on >= 0 && on < notices.IndexOf("[GCM] notifications off"), notices);
            Assert.Contains("name=收銀達人", notices);
            Assert.Single(notices.Split('\n'), l => l.StartsWith("[GCM] notifications on"));
            Assert.Single(notices.Split('\n'), l => l.StartsWith("[GCM] notifications off"));
        }
        finally
        {
            L.OnRegistered = oldRegistered;
            L.OnUnregistered = oldUnregistered;
        }
    }

    [Fact]
    public void SdkCallsReachTheAdSdkWithTheirArguments()
    {
        string output = Capture(() =>
        {
            I2WSDK.Instance.TrackEvent("level_done");
            I2WSDK.Instance.TrackAdEvent("adv", "spring", "click");
            I2WSDK.Instance.RegisterGCM("sender42");
        });
        int track = output.IndexOf("[I2WAPI] trackEvent level_done");
        int ad = output.IndexOf("[I2WAPI] trackAdEvent advertiser=adv campaign=spring action=click");
        int gcm = output.IndexOf("[I2WAPI] registerGCM sender42");
        Assert.True(track >= 0 && track < ad && ad < gcm, output);
    }
}
