/*
 * Plays multiple-choice questions from the practice list: one question answered right, and one
 * random question in BNetzA mode left without an answer. Each test waits for the options, finds
 * the right option by matching its text against the data, and then checks the button colours, the
 * sounds, the explanation window and the answered mark in the list.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MultipleChoiceTests : HostTest
{
    [Fact]
    public void PracticeRunsFromListToSolvedQuestionAndExplanation()
    {
        var s = new Szene();
        s.Open("MultipleChoiceButton");
        Frames();
        var rows = Szene.Rows(s.McOptions.UebungContentPanel);
        Assert.Equal(10, rows.Length);
        // rows[1] stands for question nr 2, the same question that is taken from the data below.
        Assert.Equal("NotAnswered", rows[1].Beantwortet.sprite.name);

        rows[1].ButtonPressed();
        s.McOptions.StartButtonPressed();
        Frames();
        Assert.Contains("3 Antwortmöglichkeiten", s.McAnleitung.DescriptionText.text);
        Assert.Equal("intro1_3", s.McAnleitung.audioSource.clip.name);

        s.McAnleitung.StartButtonPressed();
        Until(() => s.Mc.Options[0].GetComponent<Button>().interactable);
        var question = new MultipleChoiceData().Data.First(x => x.nr == 2);
        // The option order is not fixed, so the right index is found by text, with correct counted
        // from 1.
        int richtig = Array.FindIndex(s.Mc.OptionText, t => t.text == question.answer_en[question.correct - 1]);
        s.Mc.OptionPressed(richtig);
        Until(() => s.Mc.ErklaerungButton.activeSelf);
        Frames();

        Assert.Equal(ProgramColors.ButtonCorrect, s.Mc.Options[richtig].GetComponent<Button>().colors);
        Assert.Equal("correct", s.Mc.audioSource.clip.name);
        s.Mc.ErklaerungsButtonPressed();
        Assert.Equal(question.answer_en[question.correct - 1], s.McDescription.RichtigeAntwortText.text);
        s.McDescription.BackButtonPressed();
        s.Mc.NextButtonPressed();
        Frames();
        Assert.Equal("CorrectAnswered", Szene.Rows(s.McOptions.UebungContentPanel)[1].Beantwortet.sprite.name);
    }

    [Fact]
    public void RandomBNetzAQuestionWithoutAnswerIsAllWrongAndDrawsDiffer()
    {
        Assert.Equal(10, new MultipleChoiceData().GetRandomElements(10).Select(x => x.nr).Distinct().Count());
        // LBAMode 0 selects BNetzA: four options instead of three, and the answers are compared
        // through answer rather than answer_en.
        PlayerPrefs.SetInt("LBAMode", 0);
        var s = new Szene();
        s.Open("MultipleChoiceButton");
        Frames();
        s.McOptions.RandomButtonPressed();
        Frames();
        Assert.Contains("4 Antwortmöglichkeiten", s.McAnleitung.DescriptionText.text);
        Assert.Equal("intro1_4", s.McAnleitung.audioSource.clip.name);

        var question = (MultipleChoicesClass)Feld(s.McAnleitung, "_data");
        s.McAnleitung.StartButtonPressed();
        Until(() => s.Mc.ErklaerungButton.activeSelf);
        // With no click the question resolves by itself, and the wrong sound must have stopped
        // within one clip length of the explanation button appearing.
        float solved = EngineHost.Time;
        Until(() => !s.Mc.audioSource.isPlaying);
        Assert.True(EngineHost.Time - solved < s.Mc.audioSource.clip.length);
        int richtig = Array.FindIndex(s.Mc.OptionText, t => t.text == question.answer[question.correct - 1]);
        for (int i = 0; i < 4; i++)
            Assert.Equal(i == richtig ? ProgramColors.ButtonCorrect : ProgramColors.ButtonWrong, s.Mc.Options[i].GetComponent<Button>().colors);
        Assert.Equal("wrong", s.Mc.audioSource.clip.name);
        s.Mc.ErklaerungsButtonPressed();
        Assert.Equal("Sie haben keine Antwort angeklickt", s.McDescription.ErklaerungsText2.text);
        s.McDescription.BackButtonPressed();
        s.Mc.NextButtonPressed();
        Frames();
        // The row is found at nr - 1, because the random question may be any of the ten.
        Assert.Equal("WrongAnswered", Szene.Rows(s.McOptions.UebungContentPanel)[question.nr - 1].Beantwortet.sprite.name);
    }
}
