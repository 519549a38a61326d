/*
 * Drives the main scene through Szene and the Setup window's controls. It checks that menu buttons
 * open and close their windows, and that the Setup toggles persist in PlayerPrefs across
 * EngineHost.Reset. It also checks that term answer states and exercise marks survive until a
 * confirmed reset, and stored exams until a confirmed delete. Setup is called again after each
 * Reset to get a newly opened window, so anything that carries over must come from PlayerPrefs.
 * Klick finds a named child button and fires its onClick directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SetupTests : HostTest
{
    private static void Klick(GameObject parent, string button)
    {
        GlobalFunctions.getChildGameObject(parent, button, true).GetComponent<Button>().onClick.Invoke();
    }

    private static SetupWindow Setup()
    {
        var s = new Szene();
        s.Open("SetupButton");
        return s.Main.SetupWindow.GetComponent<SetupWindow>();
    }

    [Fact]
    public void MenuButtonsShowTheirWindowAndBackReturnsOrCloses()
    {
        var s = new Szene();
        var main = s.Main;
        var fenster = new[]
        {
            ("SetupButton", main.SetupWindow), ("InformationButton", main.InformationWindow), ("HelpButton", main.HelpWindow),
            ("MultipleChoiceButton", s.McOptions.gameObject), ("AtisButton", s.AtisOptions.gameObject), ("NotamButton", s.NotamOptions.gameObject),
            ("PersGespButton", s.PersGespOptions.gameObject), ("PruefungButton", s.Modus.gameObject), ("PruefungenButton", s.History.gameObject)
        };
        // Each pass opens one window and closes it with the shared CloseButton, so the main menu
        // must be back before the next button is pressed.
        foreach (var (button, window) in fenster)
        {
            s.Open(button);
            Frames();
            Assert.True(window.activeInHierarchy);
            Assert.False(main.MainMenu.activeSelf);
            main.CloseButton.GetComponent<Button>().onClick.Invoke();
            Assert.True(main.MainMenu.activeSelf);
            Assert.False(window.activeSelf);
        }
        Assert.False(EngineHost.QuitRequested);

        // With an invalid licence, going back from Setup requests quitting instead of returning to
        // the menu.
        Szene.Lizenz(main, "Invalid");
        s.Open("SetupButton");
        main.BackButtonClicked();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void SettingsLoadSaveKeepModesOppositeAndSurviveRestart()
    {
        // LBAMode 0 must load as BNetzA on and LBA off; the Pruefung and PersGesp toggles are
        // expected on by default.
        PlayerPrefs.SetInt(PrefNames.LBAMode, 0);
        PlayerPrefs.SetInt(PrefNames.PruefungPersGesp, 1);
        var setup = Setup();
        Assert.True(setup.MultipleChoiceBNetzAMode.isOn);
        Assert.False(setup.MultipleChoiceLBAMode.isOn);
        Assert.True(setup.PruefungPersGesp.isOn && setup.PruefungAtis.isOn && setup.PruefungNotam.isOn);
        Assert.True(setup.PersGespShowEnglischDescription.isOn && setup.PersGespAskForCommonQuestions.isOn);

        // The two mode toggles are exclusive: turning LBA on turns BNetzA off and writes LBAMode 1
        // at once.
        setup.MultipleChoiceLBAMode.isOn = true;
        Assert.False(setup.MultipleChoiceBNetzAMode.isOn);
        setup.PruefungNotam.isOn = false;
        setup.PersGespAskForCommonQuestions.isOn = false;
        Assert.Equal(1, PlayerPrefs.GetInt(PrefNames.LBAMode));

        // Reset followed by a new Setup stands for a restart, so the changed toggles must be read
        // back from PlayerPrefs.
        EngineHost.Reset();
        setup = Setup();
        Assert.True(setup.MultipleChoiceLBAMode.isOn);
        Assert.False(setup.MultipleChoiceBNetzAMode.isOn);
        Assert.False(setup.PruefungNotam.isOn || setup.PersGespAskForCommonQuestions.isOn);
        Assert.True(setup.PruefungPersGesp.isOn && setup.PruefungAtis.isOn);

        setup.MultipleChoiceBNetzAMode.isOn = true;
        Assert.False(setup.MultipleChoiceLBAMode.isOn);
        Assert.Equal(0, PlayerPrefs.GetInt(PrefNames.LBAMode, 1));
    }

    [Fact]
    public void TermStatesAndDoneMarksAreKeptUntilResetAndExamsUntilDeleted()
    {
        var term = new FachbegriffeClass { id = 7 };
        var other = new FachbegriffeClass { id = 8 };
        term.answerstate1 = AnswerState.Correct;
        term.answerstate2 = AnswerState.Wrong;
        other.answerstate1 = AnswerState.Wrong;
        // The last value wins, and NotAnsweredYet is stored as -1, next to Correct as 1 and Wrong
        // as 0.
        other.answerstate1 = AnswerState.NotAnsweredYet;
        Assert.Equal(new[] { 1, 0, -1 }, new[] { PlayerPrefs.GetInt("Fachbegriffe1_7"), PlayerPrefs.GetInt("Fachbegriffe2_7"), PlayerPrefs.GetInt("Fachbegriffe1_8") });
        var mc = new MultipleChoicesClass { nr = 10 };
        var notam = new NotamClass { nr = 2 };
        var atis = new AtisClass { nr = 1 };
        var bild = new PersGespClass { nr = 2 };
        mc.SetAusgefuehrt(1);
        notam.SetAusgefuehrt(1);
        atis.SetAusgefuehrt(0);
        bild.SetAusgefuehrt(1);
        int[] Marks() => new[] { mc.UebungBereitsAusgefuehrt, notam.UebungBereitsAusgefuehrt, atis.UebungBereitsAusgefuehrt, bild.UebungBereitsAusgefuehrt };
        // An empty exam list makes the PruefungenData key exist, so its survival and deletion can
        // be checked.
        PlayerPrefs.SetString(PrefNames.PruefungenData, "[]");

        EngineHost.Reset();
        Assert.Equal(AnswerState.Correct, term.answerstate1);
        Assert.Equal(AnswerState.Wrong, term.answerstate2);
        Assert.Equal(AnswerState.NotAnsweredYet, other.answerstate1);
        // answerstate2 of the other term was never set and still reads NotAnsweredYet.
        Assert.Equal(AnswerState.NotAnsweredYet, other.answerstate2);

        var setup = Setup();
        var box = setup.QuestionBox;
        Klick(setup.gameObject, "ResetButton");
        Assert.True(box.activeSelf);
        // Cancelling the reset and answering No to the delete must leave the marks as set above:
        // 1, 1, 0, 1.
        Klick(box, "CancelButton");
        Klick(setup.gameObject, "DeleteExamsButton");
        Klick(box, "NoButton");
        Assert.False(box.activeSelf);
        Assert.Equal(new[] { 1, 1, 0, 1 }, Marks());
        Assert.Equal(AnswerState.Correct, term.answerstate1);

        Klick(setup.gameObject, "ResetButton");
        Klick(box, "YesButton");
        // A confirmed reset clears every mark to -1 and every term state, yet leaves the stored
        // exams alone.
        Assert.Equal(new[] { -1, -1, -1, -1 }, Marks());
        Assert.Equal(AnswerState.NotAnsweredYet, term.answerstate1);
        Assert.Equal(AnswerState.NotAnsweredYet, term.answerstate2);
        Assert.True(PlayerPrefs.HasKey(PrefNames.PruefungenData));

        Klick(setup.gameObject, "DeleteExamsButton");
        Klick(box, "YesButton");
        Assert.False(PlayerPrefs.HasKey(PrefNames.PruefungenData));
    }
}
