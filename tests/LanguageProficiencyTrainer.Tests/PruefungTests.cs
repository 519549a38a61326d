/*
 * Runs whole exams through the menu and checks their grading, what is saved under
 * PrefNames.PruefungenData, and the result and history views. Exam is the shared driver: it picks
 * LBA or BNetzA, then loops until the description text reads Auswertung, recording each part's
 * title and answering the part by its kind, and at the end it opens the results. Saved reads the
 * stored list back with Json.NET, while Zeilen and Texte read the result rows. The grading test
 * sets PruefungData directly, so the pass marks are checked without playing an exam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PruefungTests : HostTest
{
    private Szene s;

    private static List<PruefungClass> Saved() => JsonConvert.DeserializeObject<List<PruefungClass>>(PlayerPrefs.GetString(PrefNames.PruefungenData));

    /// <summary>
    /// Inactive children are included, so Texte also reads rows that are hidden.
    /// </summary>
    private T[] Zeilen<T>() => s.Result.ContentPanel.transform.GetComponentsInChildren<T>(true);

    private string Texte() => string.Join("|", Zeilen<Text>().Select(t => t.text));

    /// <summary>
    /// An exam as the menu runs it, part by part, to the results: the first `richtig` questions
    /// right, the next wrong, the rest unanswered; ATIS all right; two NOTAM words left open.
    /// </summary>
    private List<string> Exam(bool lba, int richtig)
    {
        s = new Szene();
        s.Open("PruefungButton");
        if (lba) s.Modus.LbaButtonPressed(); else s.Modus.BNetzAButtonPressed();
        s.PruefungAnleitung.StartButtonPressed();
        var teile = new List<string>();
        while (s.Pruefung.Beschreibungtext.text != "Auswertung")
        {
            teile.Add(s.Pruefung.Beschreibungtext.text);
            s.Pruefung.StartButtonPressed();
            Frames();
            // The first part is always handled as multiple choice, and its loop runs until the
            // exam window is active again.
            if (teile.Count == 1)
            {
                s.McAnleitung.StartButtonPressed();
                for (int i = 0; !s.Pruefung.gameObject.activeSelf; i++)
                {
                    // The test waits until _correctRandomPosition is at least 0, and then uses it
                    // as the index of the right option.
                    Until(() => (int)Feld(s.Mc, "_correctRandomPosition") >= 0);
                    int r = (int)Feld(s.Mc, "_correctRandomPosition");
                    // With richtig 6: questions 0 to 5 get the right option, question 6 gets (r +
                    // 1) % 3, which differs from r and is therefore wrong, and from question 7 on
                    // nothing is pressed.
                    if (i <= richtig) s.Mc.OptionPressed(i < richtig ? r : (r + 1) % 3);
                    s.Mc.NextButtonPressed();
                }
            }
            else if (teile.Last().StartsWith("ATIS"))
            {
                s.AtisAnleitung.StartButtonPressed();
                while (!s.Pruefung.gameObject.activeSelf)
                {
                    Until(() => s.Atis.AtisText.text != "");
                    for (int k = 0; k < 4; k++)
                        s.Atis.Werte[k].text = ((AtisClass)Feld(s.Atis, "actualAtis")).werte[k];
                    s.Atis.NextButtonPressed();
                }
            }
            else if (teile.Last().StartsWith("NOTAM"))
            {
                s.NotamAnleitung.StartButtonPressed();
                Until(() => GlobalFunctions.getChildGameObject(s.Notam.ContentPanel, "DropDown3"));
                // The first two dropdowns are skipped; these are the two open words that
                // countWrong reports as 2 later.
                foreach (var d in s.Notam.ContentPanel.transform.GetComponentsInChildren<DropDownButton>(false).Skip(2))
                    d.Dropdown.value = Array.IndexOf(d.answers, d.correctAnswer) + 1;
                s.Notam.NextButtonPressed();
            }
            else
            {
                s.PersGespAnleitung.StartButtonPressed();
                // Next is pressed in every round, whatever question is shown, until the exam
                // window is back.
                Until(() => { s.PersGesp.NextButtonPressed(); return s.Pruefung.gameObject.activeSelf; });
            }
        }
        s.Pruefung.StartButtonPressed();
        Frames();
        Assert.True(s.Result.gameObject.activeSelf);
        return teile;
    }

    [Fact]
    public void LbaExamRunsEveryPartGradesSavesAndShowsResults()
    {
        PlayerPrefs.SetInt(PrefNames.PruefungPersGesp, 1);
        // Setting PruefungPersGesp to 1 adds the conversation as a fourth part after ATIS and
        // NOTAM.
        Assert.Equal(new[] { "Multiple Choice Test", "ATIS Meldungen", "NOTAM Übersetzung", "Persönliches Gespräch" }, Exam(true, 6));
        var text = s.PruefungAnleitung.DescriptionText.text;
        Assert.All(new[] { "zuerst 8 englische Texte", "jeweils 3 dazu passende Antworten in englischer", "<b>ATIS", "<b>NOTAM", "<b>Persönliches" }, t => Assert.Contains(t, text));

        var p = Saved().Single();
        Assert.Equal(8, p.mctests.Length);
        Assert.Equal(new bestandenstatus[4], new[] { p.mcbestanden, p.atisbestanden, p.notambestanden, p.persgespbestanden });
        Assert.Equal(2, p.notamtest.countWrong);
        var rows = Texte();
        // 6 of 8 passes in LBA mode, two open NOTAM words still pass, and questions 6 to 8 are
        // listed as right, wrong and not answered.
        Assert.All(new[] { "Modus:|LBA", "Frage 6|Richtig|Frage 7|Falsch|Frage 8|Nicht beantwortet|Ergebnis:|6 richtige Antworten, 2 falsche Antworten||Bestanden",
            "Frage 2|Richtig||Ergebnis|Bestanden", "Übersetzung |Richtig|Ergebnis|Bestanden", "1 Persönliches Gespräch|Ergebnis|Bestanden" }, t => Assert.Contains(t, rows));
    }

    [Fact]
    public void BNetzAExamWithOnlyMultipleChoiceNeedsSevenOfTen()
    {
        // With ATIS and NOTAM switched off, only the ten-question multiple-choice part runs, and 6
        // right answers fail it.
        PlayerPrefs.SetInt(PrefNames.PruefungAtis, 0);
        PlayerPrefs.SetInt(PrefNames.PruefungNotam, 0);
        Assert.Equal(new[] { "Multiple Choice Test" }, Exam(false, 6));
        var text = s.PruefungAnleitung.DescriptionText.text;
        Assert.Contains("zuerst 10 englische Texte vorgespielt bekommen und dazu jeweils 4 dazu passende Antworten in deutscher", text);
        Assert.All(new[] { "<b>ATIS", "<b>NOTAM", "<b>Persönliches" }, t => Assert.DoesNotContain(t, text));

        var p = Saved().Single();
        Assert.Equal(10, p.mctests.Length);
        Assert.Equal(bestandenstatus.nichtbestanden, p.mcbestanden);
        // The fourth option still shown must be among the saved answers of the tenth question, so
        // the options on screen belong to the saved question.
        Assert.Contains(s.Mc.OptionText[3].text, p.mctests[9].pruefung.answer);
        var rows = Texte();
        Assert.All(new[] { "Modus:|BNetzA", "6 richtige Antworten, 4 falsche Antworten||Nicht Bestanden", "ATIS Meldungen: |Nicht durchgeführt|NOTAM Übersetzung: |Nicht durchgeführt" }, t => Assert.Contains(t, rows));
        Zeilen<LineButtonScript>()[0].ButtonPressed();
        Assert.Equal(p.mctests[0].pruefung.answer[p.mctests[0].pruefung.correct - 1], s.McDescription.RichtigeAntwortText.text);
    }

    [Fact]
    public void ResultRowsOpenTheirDetailsWithTheExamsAnswersAndGoBack()
    {
        Exam(true, 6);
        var p = Saved().Single();
        var mc = Zeilen<LineButtonScript>();
        var atis = Zeilen<LineButton2Script>();
        var notam = Zeilen<LineButton3Script>().Single();

        // Questions 0 to 5 show the right answer as chosen, question 6 a different answer, and
        // question 7 the no-answer text, matching Exam with richtig 6.
        for (int i = 0; i < 8; i++)
        {
            var q = p.mctests[i].pruefung;
            mc[i].ButtonPressed();
            Assert.True(s.McDescription.gameObject.activeSelf);
            Assert.Equal(q.answer_en[q.correct - 1], s.McDescription.RichtigeAntwortText.text);
            var gewaehlt = s.McDescription.ErklaerungsText2.text;
            Assert.Equal(i < 6, gewaehlt == q.answer_en[q.correct - 1]);
            Assert.Equal(i == 7, gewaehlt == "Sie haben keine Antwort angeklickt");
            s.McDescription.BackButtonPressed();
            Assert.True(s.Result.gameObject.activeSelf);
        }

        atis[1].ButtonPressed();
        Assert.True(s.AtisDescription.gameObject.activeSelf);
        Assert.Equal("[4] " + p.atistests[1].pruefung.werte[3], s.AtisDescription.EingabeText[3].text);
        s.AtisDescription.BackButtonPressed();
        Assert.True(s.Result.gameObject.activeSelf);

        // A width of 50 leaves a single element on the first line.
        s.NotamDescription.MaxContentSize = 50;
        notam.ButtonPressed();
        Frames();
        Assert.Equal(p.notamtest.pruefung.englisch, s.NotamDescription.EnglischNotam.text);
        Assert.Single(GlobalFunctions.getChildGameObject(s.NotamDescription.ContentPanel, "Line1").transform.Cast<Transform>());
        var luecken = s.NotamDescription.ContentPanel.transform.GetComponentsInChildren<ResultDropDownButtonScript>(false);
        // The two skipped gaps show empty text, and the other two show the exam's correct answers.
        Assert.Equal(new[] { "", "", p.notamtest.correct[2], p.notamtest.correct[3] }, luecken.Select(l => l.DisplayText.text));
        s.NotamDescription.BackButtonPressed();
        Assert.True(s.Result.gameObject.activeSelf);
        Assert.False(s.NotamDescription.gameObject.activeSelf);
    }

    [Fact]
    public void HistoryListsNewestFirstMarksFailedAndShowsThePickedResults()
    {
        s = new Szene();
        s.Open("PruefungenButton");
        Frames();
        Assert.Equal("Es wurden noch keine Prüfungen durchgeführt", s.History.AlternativeText.text);
        Assert.False(s.History.ResultsButton.activeSelf);

        // Each assignment of PruefungData saves that exam. The history lists them newest first by
        // Pruefungsdatum, marks the exam with one unanswered question as wrong, and marks the exam
        // without questions as passed.
        var alt = new PruefungClass { nr = "alt", Pruefungsdatum = new DateTime(2020, 1, 1), mctests = new mcpruefungdetails[0] };
        var neu = new PruefungClass { nr = "neu", Pruefungsdatum = new DateTime(2021, 1, 1), LBAMode = 1, mctests = new[] { new mcpruefungdetails() } };
        s.Pruefung.PruefungData = alt;
        s.Pruefung.PruefungData = neu;
        s.Open("PruefungButton");
        s.Open("PruefungenButton");
        Frames();
        var rows = Szene.Rows(s.History.UebungContentPanel);
        Assert.Equal(new[] { neu.kurzbeschreibung, alt.kurzbeschreibung }, rows.Select(r => r.Beschreibungstext.text));
        Assert.Equal(new[] { "WrongAnswered", "CorrectAnswered" }, rows.Select(r => r.Beantwortet.sprite.name));
        Assert.True(s.History.ResultsButton.activeSelf);

        // rows[1] is the older exam, which is shown as BNetzA because LBAMode is set only on the
        // newer one.
        rows[1].ButtonPressed();
        s.History.ResultButtonPressed();
        Frames();
        Assert.True(s.Result.gameObject.activeSelf);
        Assert.Contains("Modus:|BNetzA", Texte());
        rows[0].ButtonPressed();
        s.History.ResultButtonPressed();
        Frames();
        Assert.Contains("Modus:|LBA", Texte());
    }

    [Fact]
    public void GradingBoundariesAndOneRecordPerExamNr()
    {
        s = new Szene();
        // Each tuple holds the LBA flag, the question count, the right answers, the ATIS passes
        // (the second detail gets atis - 1), the NOTAM result and the expected outcome: 6 of 8 and
        // 7 of 10 pass, one fewer fails, and so do a single passed ATIS message or a failed NOTAM.
        foreach (var (lba, n, richtig, atis, notam, ok) in new[] { (1, 8, 6, 2, 1, true), (1, 8, 5, 1, 0, false), (0, 10, 7, 2, 1, true), (0, 10, 6, 1, 0, false) })
        {
            var p = new PruefungClass
            {
                nr = "x",
                LBAMode = lba,
                mctests = Enumerable.Range(0, n).Select(i => new mcpruefungdetails { bestanden = i < richtig ? 1 : 0 }).ToArray(),
                atistests = new[] { new atispruefungdetails { bestanden = 1 }, new atispruefungdetails { bestanden = atis - 1 } },
                notamtest = new notampruefungdetails { bestanden = notam, status = pruefungstatus.finished }
            };
            s.Pruefung.PruefungData = p;
            var erwartet = ok ? bestandenstatus.bestanden : bestandenstatus.nichtbestanden;
            Assert.Equal(new[] { erwartet, erwartet, erwartet }, new[] { p.mcbestanden, p.atisbestanden, p.notambestanden });
        }
        // All four runs use nr x, so only one record is kept, holding the last run's ten
        // questions; a NOTAM that is still started counts as not done, and nr y becomes a second
        // record.
        var offen = new PruefungClass { nr = "y", mctests = new mcpruefungdetails[0], notamtest = new notampruefungdetails { bestanden = 1, status = pruefungstatus.started } };
        Assert.Equal(10, Saved().Single().mctests.Length);
        s.Pruefung.PruefungData = offen;
        Assert.Equal(bestandenstatus.nichtdurchgefuert, offen.notambestanden);
        Assert.Equal(new[] { "x", "y" }, Saved().Select(x => x.nr));
    }
}
