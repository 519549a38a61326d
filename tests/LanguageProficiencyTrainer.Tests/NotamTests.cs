/*
 * Runs the NOTAM exercise from the menu. Start opens it and returns the active DropDownButtons,
 * Zeile reads one laid-out line as the joined texts of its children, or their names where a child
 * has no Text, and Pick chooses a dropdown entry by its answer text. The tests check the layout
 * and wrapping, the scoring and the done mark.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NotamTests : HostTest
{
    private static string Zeile(NotamScript n, int nr)
    {
        var line = GlobalFunctions.getChildGameObject(n.ContentPanel, "Line" + nr).transform;
        return string.Join(" ", line.Cast<Transform>().Select(t => t.GetComponent<UnityEngine.UI.Text>()?.text ?? t.gameObject.name));
    }

    private static void Pick(DropDownButton d, string answer)
    {
        // An answer that is not in the options gives index -1, which the dropdown clamps to 0.
        d.Dropdown.value = d.Dropdown.options.FindIndex(o => o.text == answer);
    }

    private static DropDownButton[] Start(Szene s)
    {
        s.Open("NotamButton");
        Frames();
        s.NotamOptions.StartButtonPressed();
        Assert.True(s.NotamAnleitung.gameObject.activeSelf);
        s.NotamAnleitung.StartButtonPressed();
        Frames();
        return s.Notam.ContentPanel.transform.GetComponentsInChildren<DropDownButton>(false);
    }

    [Fact]
    public void PracticeLaysOutDropDownsScoresAndMarksDone()
    {
        var s = new Szene();
        var dd = Start(s);
        Assert.Equal(2, Szene.Rows(s.NotamOptions.UebungContentPanel).Length);
        // Lines are joined with |, and the gaps appear under their object names DropDown0 to
        // DropDown3 because they carry no Text.
        Assert.Equal("EDDF Piste 07C/25C DropDown0 wegen|DropDown1|DropDown2 von 2200 bis 0500 UTC,|DropDown3 N bleibt offen.",
            string.Join("|", Enumerable.Range(1, 4).Select(i => Zeile(s.Notam, i))));
        Assert.Equal(4, dd.Length);

        Pick(dd[0], "geschlossen");
        Pick(dd[1], "Bauarbeiten");
        Pick(dd[2], "Einmalig");
        // Only the fourth gap is left open, yet the NOTAM still passes, plays the correct sound
        // and sets notam_1.
        s.Notam.NextButtonPressed();
        Assert.Equal((Color)ProgramColors.correctColor, dd[1].ResultImage.color);
        Assert.Equal((Color)ProgramColors.wrongColor, dd[3].ResultImage.color);
        Assert.Equal("correct", s.Notam.audioSource.clip.name);
        Assert.Equal(1, PlayerPrefs.GetInt("notam_1"));

        s.Notam.NextButtonPressed();
        Frames();
        Assert.Equal("CorrectAnswered", Szene.Rows(s.NotamOptions.UebungContentPanel)[0].Beantwortet.sprite.name);
    }

    [Fact]
    public void LongWordWrapsAndThreeWrongFailWhenTimeRunsOut()
    {
        var s = new Szene();
        // A width of 100 makes the first line break after Piste.
        s.Notam.MaxContentSize = 100;
        var dd = Start(s);
        Assert.Equal("EDDF Piste", Zeile(s.Notam, 1));
        Assert.Equal("07C/25C", Zeile(s.Notam, 2));

        Pick(dd[0], "geschlossen");
        Pick(dd[1], "Nebel");
        Application.targetFrameRate = 1; // the 240 s answer time in fewer frames
        // With three gaps wrong or left open when the time runs out, the NOTAM fails and notam_1
        // stays 0.
        Until(() => !dd[3].ResultImage.color.Equals(Color.white), 250);
        Assert.Equal("wrong", s.Notam.audioSource.clip.name);
        Assert.Equal(0, PlayerPrefs.GetInt("notam_1"));
    }
}
