/*
 * Checks the start-up path twice: in the scene with a running server, and through Program.Main
 * without one. Both end on the licence key panel, with the version text built from
 * Application.version.
 */
using UnityEngine;
using Xunit;

public class StartTests : HostTest
{
    [Fact]
    public void StartOnlineShowsVersionOnlineAndLicencePanel()
    {
        StartServer();
        var main = MainScene.Build();
        Frames();
        // The test waits until the licence panel is shown, with 5 as the limit passed to Until.
        Until(() => main.LicenceKeyPanel.activeInHierarchy, 5);

        Assert.Equal("Language Proficiency Trainer - Version " + Application.version, main.VersionsText.text);
        Assert.Equal("Online", main.OnlineText.text);
        Assert.True(main.IsOnline);
        Assert.False(main.MainMenu.activeInHierarchy);

        main.BackButtonClicked();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void PlayerOfflineShowsVersionKeepsOnlineTextAndEndsOnLicencePanel()
    {
        var output = new System.IO.StringWriter();
        var console = System.Console.Out;
        // Console output is captured while Program.Main runs and restored afterwards, so later
        // output goes to the real console again.
        System.Console.SetOut(output);
        Program.Main(new[] { "1" });
        System.Console.SetOut(console);
        EngineHost.RealTime = false;

        Assert.Contains("Loading: 100 %\n", output.ToString());
        Assert.Contains("Version: Language Proficiency Trainer - Version " + Application.version, output.ToString());
        Assert.DoesNotContain("Online: Online", output.ToString());
        // The run must end with the licence panel, the version, the offline state and an
        // unlicensed status, in this order.
        Assert.EndsWith("Window: LicenceKeyPanel\nVersion: Language Proficiency Trainer - Version " + Application.version + "\nOnline: Offline\nLicence: Nicht lizenziert\n", output.ToString());
    }
}
