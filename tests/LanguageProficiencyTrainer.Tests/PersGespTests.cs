/*
 * Walks the personal conversation for a picture, in practice and in practice run right after an
 * exam in the same window. Weiter records the first word of each question while pressing Next
 * until the window closes, so the tests can compare the order of questions and check the picture's
 * done mark.
 */
using UnityEngine;
using Xunit;

public class PersGespTests : HostTest
{
    /// <summary>
    /// The first word of each question Text1 shows, pressing Next after each until the window closes.
    /// </summary>
    private static string Weiter(Szene s)
    {
        var t = "";
        while (s.PersGesp.gameObject.activeSelf)
        {
            t += s.PersGesp.Text1.text.Split(' ')[0] + " ";
            s.PersGesp.NextButtonPressed();
            Frames();
        }
        return t;
    }

    [Fact]
    public void PracticeAsksQuestionsWithFollowUpsAndMarksPictureDone()
    {
        var s = new Szene();
        s.Open("PersGespButton");
        Frames();
        var rows = Szene.Rows(s.PersGespOptions.UebungContentPanel);
        Assert.Equal(2, rows.Length);
        Assert.Equal("NotAnswered", rows[1].Beantwortet.sprite.name);

        rows[1].ButtonPressed();
        s.PersGespOptions.StartButtonPressed();
        Assert.True(s.PersGespAnleitung.gameObject.activeSelf);
        s.PersGespAnleitung.StartButtonPressed();
        Frames();
        Assert.Equal("picture2", s.PersGesp.PersGespPicture.sprite.name);
        Assert.StartsWith("Please", s.PersGesp.Text1.text);
        // The opening Please prompt gives way to the first question without Next being pressed.
        Until(() => s.PersGesp.Text1.text.StartsWith("Why"), 70);

        Assert.Equal("Why Describe Which What How ", Weiter(s));
        Assert.Equal(1, PlayerPrefs.GetInt("pictures_2"));
        Frames();
        Assert.Equal("CorrectAnswered", Szene.Rows(s.PersGespOptions.UebungContentPanel)[1].Beantwortet.sprite.name);
    }

    [Fact]
    public void PracticeAfterExamInSameWindowLeavesOutCommonQuestionsAndEndsAsPractice()
    {
        var s = new Szene();
        // With PersGespAskCommonQuestions at 0, the exam and the practice run after it leave out
        // the common questions; the practice run still ends back at the options list and counts
        // the picture as practised.
        PlayerPrefs.SetInt(PrefNames.PersGespAskCommonQuestions, 0);
        var bild = new PersGespData().Data[0];
        s.Open("PruefungButton");
        s.Pruefung.PruefungData = new PruefungClass { status = 3, persgesptest = new persgespruefungdetails { pruefung = bild } };
        s.Pruefung.StartButtonPressed();
        s.PersGespAnleitung.StartButtonPressed();
        Frames();

        s.Open("PersGespButton");
        Frames();
        s.PersGespOptions.StartButtonPressed();
        s.PersGespAnleitung.StartButtonPressed();
        Frames();
        Assert.Equal("Describe What What How ", Weiter(s));
        Assert.True(s.PersGespOptions.gameObject.activeSelf);
        Assert.Equal(1, bild.UebungBereitsAusgefuehrt);
    }
}
