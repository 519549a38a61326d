using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadSceneTests : HostTest
{
    [Fact]
    public void LoadingScreenShowsProgressThenItsButtonHidesTheCanvas()
    {
        new GameObject("Loader").AddComponent<LoadSceneScript>().SceneName = "Main";
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<LSSAssetsFinder>();
        T Teil<T>() where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(canvas.transform);
            go.AddComponent<LSSAssetsFinder>();
            return go.AddComponent<T>();
        }
        var text = Teil<Text>();
        var bar = Teil<Image>();
        var button = Teil<Button>();
        var buttonImage = button.gameObject.AddComponent<Image>();

        Until(() => text.text == "50 %");
        Assert.Equal(0.5f, bar.fillAmount);
        Assert.False(button.gameObject.activeSelf);
        Until(() => button.gameObject.activeSelf);
        Assert.Equal("100 %", text.text);
        Assert.Equal(new[] { 1f, 1f }, new[] { bar.fillAmount, buttonImage.fillAmount });

        button.onClick.Invoke();
        Assert.False(canvas.activeSelf);
    }
}
