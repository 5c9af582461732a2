/*
 * Checks game rules through the shared managers: stopwatch text, the stored best time and the
 * music setting. InProcess.Setup runs before each test, and PlayerPrefs is cleared wherever stored
 * values matter.
 */
using UnityEngine;
using Xunit;

public class GameRuleTests
{
    public GameRuleTests() { InProcess.Setup(); }

    [Theory]
    [InlineData(-0.5f, "")]
    [InlineData(0f, "00:00")]
    [InlineData(5.25f, "05:25")]
    [InlineData(99.5f, "99:50")]
    [InlineData(100f, "01:40")]
    [InlineData(605f, "10:05")]
    public void StopwatchShowsSecondsAndHundredthsUnder100sThenMinutesAndSeconds(float seconds, string shown)
    {
        // The format switches at 100 s, so 99.5 reads as 99 seconds and 50 hundredths, but 100
        // reads as 1 minute and 40 seconds.
        Assert.Equal(shown, GameManager.Instance.SecondsToStopwatch(seconds));
    }

    [Fact]
    public void OnlyALowerTimeReplacesTheBestTime()
    {
        PlayerPrefs.DeleteAll();
        RecordManager records = RecordManager.Instance;
        Assert.True(records.IsTop1(999));
        records.Rank(30.5f);
        records.Rank(40);
        Assert.Equal(30.5f, records.GetTop(1));
        // An equal time is not a new best, so 30.5 stays the best time.
        Assert.False(records.IsTop1(30.5f));
        records.Rank(20);
        Assert.Equal(20f, PlayerPrefs.GetFloat("Top1"));
    }

    [Fact]
    public void MuteIsSavedAsTheMusicSetting()
    {
        PlayerPrefs.DeleteAll();
        RecordManager records = RecordManager.Instance;
        Assert.False(records.IsMute);
        records.IsMute = true;
        // Mute is stored inverted, as the Music setting Off.
        Assert.Equal("Off", PlayerPrefs.GetString("Music"));
        Assert.True(records.IsMute);
        records.IsMute = false;
        Assert.Equal("On", PlayerPrefs.GetString("Music"));
        Assert.False(records.IsMute);
    }
}
