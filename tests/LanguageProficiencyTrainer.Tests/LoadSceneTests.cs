/*
 * Builds the loading canvas and follows it from half loaded to the main scene. At 50 % the bar is
 * half full, the wait button is hidden and no main menu exists yet; at 100 % the bar and the
 * button image are full and the main menu is loaded. Clicking the button hides only the loading
 * canvas, and the main menu's licence panel stays shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadSceneTests : HostTest
{
    [Fact]
    public void LoadingScreenShowsProgressLoadsMainSceneThenItsButtonHidesTheCanvas()
    {
        var canvas = LoadingScene.Build();
        var text = GlobalFunctions.getChildGameObject(canvas, "ProgressText").GetComponent<Text>();
        var bar = GlobalFunctions.getChildGameObject(canvas, "ProgressBar").GetComponent<Image>();
        var button = GlobalFunctions.getChildGameObject(canvas, "WaitButton").GetComponent<Button>();
        var buttonImage = button.GetComponent<Image>();

        Until(() => text.text == "50 %");
        Assert.Equal(0.5f, bar.fillAmount);
        Assert.False(button.gameObject.activeSelf);
        Assert.Null(Object.FindObjectOfType<MainMenuScript>());
        Until(() => button.gameObject.activeSelf);
        Assert.Equal("100 %", text.text);
        Assert.Equal(new[] { 1f, 1f }, new[] { bar.fillAmount, buttonImage.fillAmount });
        var main = Object.FindObjectOfType<MainMenuScript>();
        Until(() => main.LicenceKeyPanel.activeSelf, 5);

        button.onClick.Invoke();
        Assert.False(canvas.activeSelf);
        Assert.True(main.LicenceKeyPanel.activeSelf);
    }
}
