/*
 * Drives the ATIS exercise through Szene, both as practice started from its list and as one part
 * of an exam, and checks how the four typed values are graded, coloured, stored and counted. Typen
 * is the shared step: it waits until the first field is interactable and the message text is
 * filled, then fills four fields and presses Next.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AtisTests : HostTest
{
    private static void Typen(Szene s, params string[] werte)
    {
        Until(() => s.Atis.Werte[0].interactable && s.Atis.AtisText.text != "");
        // werte must hold at least four entries, because indexes 0 to 3 are read without any
        // check.
        for (int i = 0; i < 4; i++)
            s.Atis.Werte[i].text = werte[i];
        s.Atis.NextButtonPressed();
    }

    private static Color32 Farbe(Szene s, int i) => s.Atis.Werte[i].GetComponent<Image>().color;

    [Fact]
    public void PracticeRunsFromListToScoredMessageAndDoneMark()
    {
        var s = new Szene();
        var atis = new AtisData().Data.First(x => x.nr == 1);
        s.Open("AtisButton");
        Frames();
        Assert.Equal(3, Szene.Rows(s.AtisOptions.UebungContentPanel).Length);

        s.AtisOptions.StartButtonPressed();
        Assert.True(s.AtisAnleitung.gameObject.activeSelf);
        s.AtisAnleitung.StartButtonPressed();
        Typen(s, "23", "8", "15", "1012");
        Assert.Equal(atis.text, s.Atis.AtisText.text);
        Assert.Contains("[4]", s.Atis.AtisText.text);
        Assert.Equal(ProgramColors.correctColor, Farbe(s, 0));
        // In the first run 23 is right but 1012 is wrong, so the message is scored as failed, the
        // wrong sound plays and the done count stays 0.
        Assert.Equal(ProgramColors.wrongColor, Farbe(s, 3));
        Assert.Equal("wrong", s.Atis.audioSource.clip.name);
        Assert.Equal(0, atis.UebungBereitsAusgefuehrt);

        s.Atis.NextButtonPressed();
        Assert.True(s.AtisOptions.gameObject.activeSelf);
        s.AtisOptions.StartButtonPressed();
        s.AtisAnleitung.StartButtonPressed();
        // In the second run 23 has spaces around it and the fourth value is 1013; with every value
        // right the correct sound plays and the message counts as done once.
        Typen(s, " 23 ", "8", "15", "1013");
        Assert.Equal(ProgramColors.correctColor, Farbe(s, 3));
        Assert.Equal("correct", s.Atis.audioSource.clip.name);
        Assert.Equal(1, atis.UebungBereitsAusgefuehrt);
    }

    [Fact]
    public void ExamPartStoresBothMessagesAndHandsGradedExamBack()
    {
        var s = new Szene();
        var pc = new PruefungClass
        {
            nr = "7", status = 1, mctests = new mcpruefungdetails[0],
            atistests = new AtisData().GetRandomElements(2).Select(a => new atispruefungdetails { pruefung = a }).ToArray()
        };
        s.Pruefung.PruefungData = pc;
        s.Pruefung.StartButtonPressed();
        Assert.True(s.AtisAnleitung.gameObject.activeSelf);
        s.AtisAnleitung.StartButtonPressed();

        var w1 = pc.atistests[0].pruefung.werte;
        Typen(s, w1);
        Assert.Equal(w1, pc.atistests[0].answers.werte);
        var w2 = pc.atistests[1].pruefung.werte.ToArray();
        // Changing one of the four values fails only the second message, which gives bestanden of
        // 1 and 0 and an overall nichtbestanden for the ATIS part below.
        w2[2] = "x";
        Typen(s, w2);
        Assert.Equal(pc.atistests[1].pruefung.text, s.Atis.AtisText.text);
        Assert.Equal("ATIS Meldung 2 von 2", s.Atis.QuestionCountText.text);
        Assert.Equal(w2, pc.atistests[1].answers.werte);

        Assert.Equal(new[] { 1, 0 }, pc.atistests.Select(d => d.bestanden));
        Assert.All(pc.atistests, d => Assert.Equal(pruefungstatus.finished, d.status));
        Assert.True(s.Pruefung.gameObject.activeSelf);
        Assert.Equal(bestandenstatus.nichtbestanden, pc.atisbestanden);
        Assert.Contains("\"x\"", PlayerPrefs.GetString("PruefungenData"));

        // Assigning PruefungData again makes atisbestanden follow the details, so with both
        // messages passed the part now counts as passed.
        pc.atistests[1].bestanden = 1;
        s.Pruefung.PruefungData = pc;
        Assert.Equal(bestandenstatus.bestanden, pc.atisbestanden);
    }

    [Fact]
    public void ComparisonIgnoresOnlyCaseAndSpacesAndDrawsDiffer()
    {
        var a = new AtisClass { werte = new[] { "25L" } };
        // Case and surrounding spaces are ignored, but a space inside the value, a missing letter
        // or null gives false.
        Assert.True(a.IstRichtig(0, " 25l "));
        Assert.False(a.IstRichtig(0, "25"));
        Assert.False(a.IstRichtig(0, "2 5L"));
        Assert.False(a.IstRichtig(0, null));

        var data = new AtisData();
        // Over twenty draws of two messages, the two numbers within one draw must never be the
        // same.
        for (int i = 0; i < 20; i++)
        {
            var r = data.GetRandomElements(2);
            Assert.NotEqual(r[0].nr, r[1].nr);
        }
    }
}
