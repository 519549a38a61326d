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
        Until(() => main.LicenceKeyPanel.activeInHierarchy, 5);

        Assert.Equal("Language Proficiency Trainer - Version " + Application.version, main.VersionsText.text);
        Assert.Equal("Online", main.OnlineText.text);
        Assert.True(main.IsOnline);
        Assert.False(main.MainMenu.activeInHierarchy);

        main.BackButtonClicked();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void StartOfflineKeepsOnlineTextAndOpensLicencePanel()
    {
        var main = MainScene.Build();
        Until(() => main.LicenceKeyPanel.activeInHierarchy, 5);

        Assert.Equal("Offline", main.OnlineText.text);
        Assert.False(main.IsOnline);
    }
}
