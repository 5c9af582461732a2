/*
 * Plays the game through a separate player process the way a user would, tapping named objects and
 * waiting, then reading the returned screen lines and the output. Text pulls an object's shown
 * text from a screen, and Shows tells whether the object is on screen at all. GamePlayerTests
 * checks the start scene and each menu button, each in its own process. PlayedGame plays one whole
 * game, recording prices, item counts, entries and screens, and PlayedGameTests shares that single
 * run through an xUnit class fixture.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The game, driven through the player as a user drives it.</summary>
public class GamePlayerTests
{
    /// <summary>The text of the object so named on a screen, or null when it isn't shown.</summary>
    internal static string Text(List<string> screen, string name)
    {
        foreach (string line in screen)
        {
            // Matches lines of the form "  Name   text "..."  at"; the name is escaped so that any
            // regex characters in it match literally.
            Match m = Regex.Match(line, "^  " + Regex.Escape(name) + " +text \"(.*)\"  at");
            if (m.Success) return m.Groups[1].Value;
        }
        return null;
    }

    /// <summary>
    /// The trailing space keeps a name from matching a longer name that starts with it.
    /// </summary>
    internal static bool Shows(List<string> screen, string name) { return screen.Any(l => l.StartsWith("  " + name + " ")); }

    [Fact]
    public void Start_LogsTracksOpenRegistersForPushAndLoadsTheMenu()
    {
        using (PlayerProcess player = new PlayerProcess())
        {
            List<string> screen = player.Send("wait 0.1");
            Assert.Contains("I2WSDK IntoWowScript Start", player.Output);
            Assert.Contains("[I2WAPI] trackEvent open", player.Output);
            Assert.Matches("onRegistered:APA91\\w+", player.Output);
            Assert.Contains("notifications on", player.Output);
            Assert.StartsWith("Screen (Menu,", screen[0]);
        }
    }

    [Fact]
    public void Menu_ShowsItsPartsWithTheDoorsOpenAndNoBestTimeYet()
    {
        using (PlayerProcess player = new PlayerProcess("Menu"))
        {
            List<string> screen = player.Send("wait 0.1");
            foreach (string name in new[] { "Title", "Best", "BtnStart", "BtnMoreGame", "BtnHelp", "Facebook", "Speaker", "GameBG" })
                Assert.True(Shows(screen, name), name + " is not on the menu");
            // No best time is stored, so its text is empty, and neither door is on screen yet.
            Assert.Equal(string.Empty, Text(screen, "BestTime"));
            Assert.False(Shows(screen, "DoorL") || Shows(screen, "DoorR"));
        }
    }

    [Fact]
    public void StartButton_ClosesTheDoorsBlockingTouchesThenLoadsTheGame()
    {
        using (PlayerProcess player = new PlayerProcess("Menu"))
        {
            player.Send("tap BtnStart");
            List<string> screen = player.Send("wait 0.1");
            Assert.True(Shows(screen, "DoorL") && Shows(screen, "DoorR"));
            // Touches are blocked while the doors close, so this tap opens no URL.
            player.Send("tap BtnMoreGame");
            Assert.DoesNotContain("OpenURL", player.Output);
            screen = player.Send("wait 1.5");
            Assert.StartsWith("Screen (MainGame,", screen[0]);
        }
    }

    [Fact]
    public void HelpButton_OpensTheHelpPageAndATapClosesIt()
    {
        using (PlayerProcess player = new PlayerProcess("Menu"))
        {
            Assert.False(Shows(player.Send("wait 0.1"), "Help"));
            List<string> screen = player.Send("tap BtnHelp");
            Assert.StartsWith("  Help ", screen[1]);
            Assert.False(Shows(player.Send("tap Help"), "Help"));
        }
    }

    [Fact]
    public void SpeakerSwitch_MutesAndTheSettingSurvivesARestart()
    {
        string prefs = PlayerProcess.NewPrefs();
        // The switch's own click sounds before it acts.
        string first = PlayerProcess.Run("Menu", prefs, "tap BtnHelp", "tap Help", "tap Speaker", "tap BtnHelp");
        // First run: BtnHelp, Help and the Speaker click each play, making three; the final
        // BtnHelp is muted, so the output ends at its command.
        Assert.Equal(3, Regex.Matches(first, "plays button").Count);
        Assert.EndsWith("> tap BtnHelp", first.Trim());
        // The same prefs are used, so this run starts muted: only the last BtnHelp, after the
        // switch unmutes, plays a sound.
        string second = PlayerProcess.Run("Menu", prefs, "tap BtnHelp", "tap Help", "tap Speaker", "tap BtnHelp");
        Assert.Single(Regex.Matches(second, "plays button"));
        Assert.EndsWith("> tap BtnHelp\n[Audio] plays button", second.Trim());
    }

    [Fact]
    public void MoreGamesButton_OpensItsUrl()
    {
        string output = PlayerProcess.Run("Menu", null, "tap BtnMoreGame");
        Assert.Contains("[Application] OpenURL http://apps.gamesite.example/games/commend.jsp", output);
    }

    [Fact]
    public void FacebookButton_LogsInOnFirstUseThenPostsTheBestTime()
    {
        string output = PlayerProcess.Run("Menu", null, "tap Facebook", "wait 0.5", "tap Facebook");
        Assert.Single(Regex.Matches(output, "login requested"));
        // Both taps post the best time, which shows empty in the brackets because none is stored;
        // only the first tap asks for a login.
        Assert.Equal(2, Regex.Matches(output, "feed dialog: .*最快時間 \\[\\]").Count);
        Assert.Equal(2, Regex.Matches(output, "Post Message Success").Count);
        Assert.Contains("Facebook login success.", output);
    }

    [Fact]
    public void BackKey_EndsTheGame()
    {
        // Back ends the game, so the show command is never read or echoed.
        string output = PlayerProcess.Run("Menu", null, "back", "show");
        Assert.Contains("> back", output);
        Assert.DoesNotContain("> show", output);
    }
}

/// <summary>One whole game, from the menu's Start to the result and back.</summary>
public sealed class PlayedGame
{
    /// <summary>
    /// Prices holds each item's price as shown; Counts holds each item count read on screen, with
    /// one extra reading after the first item's wrong entry; Entries holds the entry display after
    /// each check on the first item.
    /// </summary>
    public readonly List<string> Prices = new List<string>();
    public readonly List<int> Counts = new List<int>();
    public readonly List<string> Entries = new List<string>();
    public readonly string Output;
    public readonly List<string> Result;
    public readonly List<string> MenuAfter;

    public PlayedGame()
    {
        using (PlayerProcess player = new PlayerProcess("Menu"))
        {
            player.Send("tap BtnStart");
            List<string> screen = player.Send("wait 2.5");
            // The loop runs while either price card is shown, and ends once the game has gone on
            // to the result.
            for (string price; (price = GamePlayerTests.Text(screen, "DisplayPrice1") ?? GamePlayerTests.Text(screen, "DisplayPrice2")) != null;)
            {
                // On screen, the current price's card is the one in the middle.
                price = screen.Where(l => l.Contains("DisplayPrice") && l.Contains("at (0.05,")).Select(l => Regex.Match(l, "\"(\\d+)\"").Groups[1].Value).First();
                Prices.Add(price);
                Counts.Add(int.Parse(GamePlayerTests.Text(screen, "DisplayCount")));
                if (Prices.Count == 1)
                {
                    // These checks run on the first item only: a leading zero is refused, a digit
                    // beyond the price's length is refused, Del drops one digit, and a wrong price
                    // is cleared on Enter.
                    Entries.Add(GamePlayerTests.Text(player.Send("tap Btn0"), "DisplayEnter"));
                    player.Send("tap BtnDel");
                    foreach (char digit in price + "1") screen = player.Send("tap Btn" + digit);
                    Entries.Add(GamePlayerTests.Text(screen, "DisplayEnter"));
                    Entries.Add(GamePlayerTests.Text(player.Send("tap BtnDel"), "DisplayEnter"));
                    // Replaces the deleted last digit with a different one: price 349 gets 8,
                    // making 348, and price 125 gets 9, making 129.
                    player.Send("tap Btn" + (price[price.Length - 1] == '9' ? '8' : '9'));
                    player.Send("tap BtnEnter");
                    screen = player.Send("wait 0.5");
                    Entries.Add(GamePlayerTests.Text(screen, "DisplayEnter"));
                    Counts.Add(int.Parse(GamePlayerTests.Text(screen, "DisplayCount")));
                }
                foreach (char digit in price) player.Send("tap Btn" + digit);
                player.Send("tap BtnEnter");
                // Tapped right after Enter, while the next item slides in; the tests expect this
                // tap to play no key sound.
                player.Send("tap Btn00");
                screen = player.Send("wait 1");
            }
            Result = player.Send("wait 1.5");
            MenuAfter = player.Send("tap BtnMenu");
            MenuAfter = player.Send("wait 1");
            Output = player.Output;
        }
    }
}

public class PlayedGameTests : IClassFixture<PlayedGame>
{
    readonly PlayedGame m_game;
    public PlayedGameTests(PlayedGame game) { m_game = game; }

    [Fact]
    public void Game_FollowsTheEntryRulesAndCountsDownTheItemsByLevel()
    {
        // Leading zero refused, entry no longer than the price, Del, wrong price cleared.
        string price = m_game.Prices[0];
        // In order: empty after Btn0, the full price after the extra digit, the price less one
        // digit after Del, and empty after the wrong Enter.
        Assert.Equal(new[] { string.Empty, price, price.Substring(0, price.Length - 1), string.Empty }, m_game.Entries);
        // Five items: the first count appears twice because it is read again after the wrong
        // entry, then it drops by one after each correct price.
        Assert.Equal(new[] { 5, 5, 4, 3, 2, 1 }, m_game.Counts);
        Assert.Equal(new[] { 3, 3, 4, 4, 5 }, m_game.Prices.Select(p => p.Length));
        Assert.StartsWith("Screen (Result,", m_game.Result[0]);
        // The tap made while the item slid in reached the mask, not the keypad.
        Assert.Equal(6, Regex.Split(m_game.Output, "> tap Btn00\n").Length);
        foreach (string afterSlide in Regex.Split(m_game.Output, "> tap Btn00\n").Skip(1))
            Assert.DoesNotContain("plays key", afterSlide.Split('>')[0]);
    }

    [Fact]
    public void Result_ShowsTheAccountTheTimesAndParticlesAndGoesBackToTheMenu()
    {
        Assert.Equal(m_game.Prices.Sum(int.Parse).ToString(), GamePlayerTests.Text(m_game.Result, "Account"));
        string time = GamePlayerTests.Text(m_game.Result, "CurrentTime");
        Assert.Matches("^\\d\\d:\\d\\d$", time);
        // With no earlier best time, this game's time becomes the best, and the menu shows it
        // afterwards.
        Assert.Equal(time, GamePlayerTests.Text(m_game.Result, "BestTime"));
        Assert.True(GamePlayerTests.Shows(m_game.Result, "EndParticle(Clone)"));
        Assert.StartsWith("Screen (Menu,", m_game.MenuAfter[0]);
        Assert.Equal(time, GamePlayerTests.Text(m_game.MenuAfter, "BestTime"));
    }

    [Fact]
    public void Sounds_PlayForEachEventAndTheMusicLoops()
    {
        string[] expected = { "button", "start", "timer (loop)", "key", "boo", "enter", "ending (loop)" };
        foreach (string sound in expected) Assert.Contains("[Audio] plays " + sound + "\n", m_game.Output);
    }
}
