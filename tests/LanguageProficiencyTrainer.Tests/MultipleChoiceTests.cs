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
        Szene.Open(s.McOptions);
        Frames();
        Assert.Equal(10, Szene.Rows(s.McOptions.UebungContentPanel).Length);

        s.McOptions.StartButtonPressed();
        Frames();
        Assert.Contains("3 Antwortmöglichkeiten", s.McAnleitung.DescriptionText.text);
        Assert.Equal("intro1_3", s.McAnleitung.audioSource.clip.name);

        s.McAnleitung.StartButtonPressed();
        Until(() => s.Mc.Options[0].GetComponent<Button>().interactable);
        var question = new MultipleChoiceData().Data.First(x => x.nr == 1);
        int richtig = System.Array.FindIndex(s.Mc.OptionText, t => t.text == question.answer_en[question.correct - 1]);
        s.Mc.OptionPressed(richtig);
        Until(() => s.Mc.ErklaerungButton.activeSelf);

        Assert.Equal(1, question.UebungBereitsAusgefuehrt);
        Assert.Equal("correct", s.Mc.audioSource.clip.name);
        s.Mc.ErklaerungsButtonPressed();
        Assert.True(s.McDescription.gameObject.activeSelf);
        Assert.Equal(question.answer_en[question.correct - 1], s.McDescription.RichtigeAntwortText.text);
    }
}
