/*
 * Each test starts from a freshly loaded scene 0 and drives it as a player would, by typing lines
 * through Player.Type, and lets game time pass by calling Engine.Frame directly. It then checks
 * the log text, the TV screens and the counters. Commands that name a channel use the first TV's
 * id, taken once the scene has three distinct ids.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    /// <summary>
    /// Each help line gets an extra newline before the lines are joined with newlines, so entries
    /// are separated by blank lines: lines a and b give "a\n\nb\n".
    /// </summary>
    static readonly string HelpLog = string.Join("\n", Constants.help.Select(line => line + "\n"));
    static string Log => GameObject.Find("Log").GetComponent<Text>().text;
    static TVController[] Tvs => GameObject.Find("TV set").GetComponentsInChildren<TVController>();
    static InputField Field => GameObject.Find("Input").GetComponent<InputField>();
    readonly TVController tv;
    readonly string id;

    public GameTests() {
        // Each LoadGame runs one frame and draws new ids, so the scene is reloaded until the three
        // ids differ; otherwise one id could match two channels.
        do Player.LoadGame(); while (Tvs.Select(t => t.TvId).Distinct().Count() < 3);
        tv = Tvs[0];
        id = tv.TvId;
    }
    static void Run(float seconds) {
        // The loop counts in half-second frames while t is below the target, so Run(5) runs 10
        // frames and Run(4.5f) runs 9; a target that is not a multiple of 0.5 rounds up.
        for (float t = 0; t < seconds; t += 0.5f) Engine.Frame(0.5f);
    }

    [Fact]
    public void StartShowsHelpAndThreeTvs() {
        Assert.Equal(HelpLog, Log);
        Assert.Equal(3, Tvs.Length);
        Assert.All(Tvs, t => {
            Assert.InRange(int.Parse(t.TvId), 100, 500);
            Assert.Equal(t.TvId, t.tvNumber.text);
            Assert.Equal("normal", t.tvScreen.texture.name);
        });
    }

    [Fact]
    public void HelpIgnoresExtraWords() {
        Player.Type("help me");
        Assert.EndsWith("> help me\n\n" + HelpLog, Log);
    }

    [Fact]
    public void InterceptStabilizesThenLosesConnection() {
        Player.Type("intercept " + id);
        Assert.EndsWith("Stabilizing connection " + id + "\n", Log);
        // Intercepting switches the screen to static in the same frame as the command.
        Assert.Equal("static", tv.tvScreen.texture.name);
        Run(5);
        Assert.EndsWith("Connection " + id + " stabilized\n", Log);
        // That is 15.5 seconds after the intercept in total; the counter then reads 5, and 4.5
        // seconds more, 20 seconds in all, end the connection.
        Run(10.5f);
        Assert.EndsWith("Losing connection to " + id + "\n", Log);
        Assert.Equal("5", tv.tvCounter.text);
        Run(4.5f);
        Assert.EndsWith("Connection lost to " + id + "\n", Log);
        Assert.Equal("normal", tv.tvScreen.texture.name);
    }

    [Fact]
    public void MessageStaysOnStabilizedChannel() {
        Player.Type("intercept " + id);
        Run(5);
        Player.Type("message " + id);
        Assert.EndsWith("message shown in " + id + "\n", Log);
        Run(20);
        Assert.Equal("message", tv.tvScreen.texture.name);
    }

    [Fact]
    public void BlockInEachTrackingWindowKeepsGameGoing() {
        // Intercepting twice gives two tracing loops whose windows overlap; each needs its block.
        Player.Type("intercept " + id);
        Run(1);
        Player.Type("intercept " + id);
        Run(29);
        // After 30 seconds of the first loop, its warning is the last log line.
        Assert.EndsWith("<color=red>BEING TRACKED IN CHANNEL " + id + "! 10 SECONDS REMAINING</color>\n", Log);
        Player.Type("block " + id);
        Assert.EndsWith("executed tracking blocking in " + id + "\n", Log);
        Run(1);
        // One second later, matching the gap between the two intercepts, the second loop warns in
        // turn.
        Assert.EndsWith("<color=red>BEING TRACKED IN CHANNEL " + id + "! 10 SECONDS REMAINING</color>\n", Log);
        Player.Type("block " + id);
        Run(14);
        Assert.DoesNotContain("WE FOUND YOU", Log);
        // The game was not lost and reloaded, since a reload would have built new TVs.
        Assert.Same(tv, Tvs[0]);
    }

    [Fact]
    public void ShutdownWinsWithMessageEverywhereAndStopsTracking() {
        foreach (TVController t in Tvs) Player.Type("intercept " + t.TvId);
        Run(5);
        foreach (TVController t in Tvs) Player.Type("message " + t.TvId);
        Player.Type("shutdown");
        Assert.Contains("Congratulations. Our agenda succeeded.", Log);
        Run(30);
        // Thirty seconds after the win, no loop has logged a tracking warning.
        Assert.DoesNotContain("BEING TRACKED", Log);
    }

    [Fact]
    public void ReplayLoadsAFreshScene() {
        Player.Type("replay");
        // LoadScene only queues the scene, so one frame is needed to build it.
        Engine.Frame(0.5f);
        Assert.Equal(HelpLog, Log);
        Assert.DoesNotContain(tv, Tvs);
    }

    [Fact]
    public void QuitTellsTheEngineToQuit() {
        Player.Type("quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TypingIsLowercasedEchoedAndRefocused() {
        Player.Type("DANCE");
        Assert.EndsWith("> dance\n\n<color=red>unknown command</color>\n", Log);
        // After a submit the field is cleared and takes the keyboard again, ready for the next
        // line.
        Assert.Equal("", Field.text);
        Assert.True(Field.isFocused);
    }

    [Fact]
    public void ChannelCommandsOutOfTurnAreRefused() {
        Player.Type("message " + id);
        Assert.EndsWith("channel not intercepted\n", Log);
        Player.Type("block " + id);
        Assert.EndsWith("error: channel " + id + " is not being tracked\n", Log);
        Player.Type("intercept " + id);
        Player.Type("message " + id);
        Assert.EndsWith("connection not stabilized to " + id + "\n", Log);
        // The refused message left the intercept in effect, so the screen still shows static.
        Assert.Equal("static", tv.tvScreen.texture.name);
    }

    [Fact]
    public void ChannelCommandWithoutKnownIdFindsNoChannel() {
        Player.Type("intercept");
        Assert.EndsWith("> intercept\n\n<color=red>channel not found</color>\n", Log);
        Player.Type("message 9999");
        Assert.EndsWith("> message 9999\n\n<color=red>channel not found</color>\n", Log);
    }

    [Fact]
    public void LosingLoadsScene0ThreeSecondsLater() {
        Player.Type("intercept " + id);
        Run(40);
        Assert.EndsWith("<color=red>WE FOUND YOU; GOODBYE :D</color>\n", Log);
        Run(3.5f);
        // Within 3.5 seconds of the loss the scene was rebuilt, so only the help log remains.
        Assert.Equal(HelpLog, Log);
        Player.Type("shutdown");
        Assert.EndsWith("<color=red>Message not shown in all channels; SHUTTING DOWN SELF</color>\n", Log);
        Run(2.5f);
        // After a failed shutdown the log is still unchanged at 2.5 seconds and reset at 3.5, so
        // the reload falls between the two.
        Assert.NotEqual(HelpLog, Log);
        Run(1);
        Assert.Equal(HelpLog, Log);
    }

    [Fact]
    public void LogKeepsLast16Entries() {
        for (int i = 0; i < 8; i++) Player.Type("dance");
        // The log now holds 16 entries, which the eight commands fill with an echo and a reply
        // each, leaving none of the help lines.
        string[] entries = Log.Split("\n\n");
        Assert.Equal(16, entries.Length);
        Assert.Equal("> dance", entries[0]);
    }

    [Fact]
    public void EditEndingWithoutEnterSubmitsNothing() {
        Field.text = "help";
        // The edit ends without Enter being pressed, so the log stays as loaded.
        Field.DeactivateInputField();
        Assert.Equal(HelpLog, Log);
    }
}
