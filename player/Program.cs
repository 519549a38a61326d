using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part of the main scene: builds the objects Unity's scene would hold and wires them.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Builds the scene inactive under the root "Canvas", then activates it, so every OnEnable runs
    /// after the wiring. Everything is reachable through the returned script's public fields.
    /// </summary>
    public static MainMenuScript Build()
    {
        var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();

        var root = new GameObject("Canvas");
        root.SetActive(false);
        root.AddComponent<Canvas>();
        var main = root.AddComponent<MainMenuScript>();
        main.audioSource = root.AddComponent<AudioSource>();

        // Texts shown on every screen. Online and licence keep the scene's text until a check sets them.
        main.VersionsText = Child(root, "VersionsText").AddComponent<Text>();
        main.OnlineText = Child(root, "OnlineText").AddComponent<Text>();
        main.OnlineText.text = "Offline";
        main.LicenceText = Child(root, "LicenceText").AddComponent<Text>();
        main.LicenceText.text = "Nicht lizenziert";

        main.MainMenu = Child(root, "MainMenu");
        main.SetupWindow = Window(root, "SetupWindow");
        main.InformationWindow = Window(root, "InformationWindow");
        main.HelpWindow = Window(root, "HelpWindow");
        main.LicenceKeyPanel = Window(root, "LicenceKeyPanel");
        AddButton(main.MainMenu, "SetupButton", main.SetupButtonClicked);
        AddButton(main.MainMenu, "InformationButton", main.InformationButtonClicked);
        AddButton(main.MainMenu, "HelpButton", main.HelpButtonClicked);

        main.ErrorMessageBox = Child(root, "ErrorMessageBox", false);
        var error = main.ErrorMessageBox.AddComponent<ErrorMessageBoxScript>();
        error.HeaderText = Child(main.ErrorMessageBox, "HeaderText").AddComponent<Text>();
        error.ErrorMessage = Child(main.ErrorMessageBox, "ErrorMessage").AddComponent<Text>();
        AddButton(main.ErrorMessageBox, "OKButton", error.OKButtonPressed);

        main.UpdateMessageBox = Child(root, "UpdateMessageBox", false);
        var update = main.UpdateMessageBox.AddComponent<UpdateMessageBoxScript>();
        update.UpdateMessage = Child(main.UpdateMessageBox, "UpdateMessage").AddComponent<Text>();
        update.mainMenuScript = main;
        AddButton(main.UpdateMessageBox, "YesButton", update.YesButtonPressed);
        AddButton(main.UpdateMessageBox, "NoButton", update.NoButtonPressed);

        main.CloseButton = AddButton(root, "CloseButton", main.BackButtonClicked).gameObject;
        main.CloseButton.AddComponent<CloseButtonScript>();

        BuildSetupWindow(main.SetupWindow);
        BuildLicenceKeyPanel(main, eventSystem, Child(root, "LoadingWindow", false));

        root.SetActive(true);
        return main;
    }

    private static void BuildSetupWindow(GameObject window)
    {
        var setup = window.AddComponent<SetupWindow>();
        var group = window.AddComponent<ToggleGroup>();
        setup.PersGespShowEnglischDescription = AddToggle(window, "PersGespShowEnglischDescription", setup);
        setup.PersGespAskForCommonQuestions = AddToggle(window, "PersGespAskForCommonQuestions", setup);
        setup.MultipleChoiceLBAMode = AddToggle(window, "MultipleChoiceLBAMode", setup);
        setup.MultipleChoiceBNetzAMode = AddToggle(window, "MultipleChoiceBNetzAMode", setup);
        setup.MultipleChoiceLBAMode.group = group;
        setup.MultipleChoiceBNetzAMode.group = group;
        setup.PruefungAtis = AddToggle(window, "PruefungAtis", setup);
        setup.PruefungNotam = AddToggle(window, "PruefungNotam", setup);
        setup.PruefungPersGesp = AddToggle(window, "PruefungPersGesp", setup);
        AddButton(window, "ResetButton", setup.ResetLessions);
        AddButton(window, "DeleteExamsButton", setup.ResetLessions2);
        AddButton(window, "HelpButton", setup.ShowHelpModus);

        setup.QuestionBox = Child(window, "QuestionBox", false);
        var question = setup.QuestionBox.AddComponent<QuestionBoxScript>();
        question.Question = Child(setup.QuestionBox, "Question").AddComponent<Text>();
        AddButton(setup.QuestionBox, "YesButton", question.YesButtonClicked);
        AddButton(setup.QuestionBox, "NoButton", question.NoButtonClicked);
        AddButton(setup.QuestionBox, "CancelButton", question.CancelButtonPressed);

        setup.ErklaerungBox = Child(window, "ErklaerungBox", false);
        var box = setup.ErklaerungBox;
        AddButton(box, "OKButton", () => box.SetActive(false));
    }

    private static void BuildLicenceKeyPanel(MainMenuScript main, EventSystem eventSystem, GameObject loadingWindow)
    {
        var panel = main.LicenceKeyPanel;
        var licence = panel.AddComponent<LicenceKeyWindowScript>();
        licence.mainMenuScript = main;
        licence.ErrorMessageBox = main.ErrorMessageBox;
        licence.LoadingWindow = loadingWindow;
        licence.eventSystem = eventSystem;
        licence.CorrectIcon = new Sprite { name = "CorrectIcon" };
        licence.WrongIcon = new Sprite { name = "WrongIcon" };

        licence.EMailAddress = AddInputField(panel, "EMailAddress", s => licence.InputFieldChanged());
        licence.Lic1 = AddInputField(panel, "Lic1", s => licence.LicenceKeyChanged(0));
        licence.Lic2 = AddInputField(panel, "Lic2", s => licence.LicenceKeyChanged(1));
        licence.Lic3 = AddInputField(panel, "Lic3", s => licence.LicenceKeyChanged(2));
        licence.Lic4 = AddInputField(panel, "Lic4", s => licence.LicenceKeyChanged(3));
        licence.CorrectWrongIconEMail = Child(panel, "CorrectWrongIconEMail").AddComponent<Image>();
        licence.CorrectWrongIconLicenceKey = Child(panel, "CorrectWrongIconLicenceKey").AddComponent<Image>();
        licence.RegisterButton = AddButton(panel, "RegisterButton", licence.RegisterButtonPressed);

        var frame = Child(panel, "ManualActivationFrame", false);
        licence.ManualActivationFrame = frame;
        licence.HardwareKey = Child(frame, "HardwareKey").AddComponent<Text>();
        licence.Man1 = AddInputField(frame, "Man1", s => licence.ManualKeyChanged(0));
        licence.Man2 = AddInputField(frame, "Man2", s => licence.ManualKeyChanged(1));
        licence.Man3 = AddInputField(frame, "Man3", s => licence.ManualKeyChanged(2));
        licence.Man4 = AddInputField(frame, "Man4", s => licence.ManualKeyChanged(3));
        licence.Man5 = AddInputField(frame, "Man5", s => licence.ManualKeyChanged(4));
        licence.Man6 = AddInputField(frame, "Man6", s => licence.ManualKeyChanged(5));
        licence.CorrectWrongIconManualActivation = Child(frame, "CorrectWrongIconManualActivation").AddComponent<Image>();
    }

    private static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    private static GameObject Window(GameObject parent, string name)
    {
        var go = Child(parent, name);
        go.tag = "Window";
        return go;
    }

    private static Button AddButton(GameObject parent, string name, UnityAction call)
    {
        var button = Child(parent, name).AddComponent<Button>();
        button.onClick.AddListener(call);
        return button;
    }

    private static Toggle AddToggle(GameObject parent, string name, SetupWindow setup)
    {
        var toggle = Child(parent, name).AddComponent<Toggle>();
        toggle.onValueChanged.AddListener(on => setup.SaveData());
        return toggle;
    }

    private static InputField AddInputField(GameObject parent, string name, UnityAction<string> call)
    {
        var field = Child(parent, name).AddComponent<InputField>();
        field.onValueChanged.AddListener(call);
        return field;
    }
}

public static class Program
{
    private static readonly Dictionary<string, string> _printed = new Dictionary<string, string>();

    /// <summary>
    /// Runs the main scene in real time until the program quits, Ctrl+C, or for the seconds given.
    /// </summary>
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : float.MaxValue;
        bool stopped = false;
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stopped = true;
        };

        EngineHost.Reset();
        EngineHost.RealTime = true;
        var main = MainScene.Build();
        while (!EngineHost.QuitRequested && !stopped && EngineHost.Time < seconds)
        {
            EngineHost.RunFrame();
            Print("Version", main.VersionsText.text);
            Print("Online", main.OnlineText.text);
            Print("Licence", main.LicenceText.text);
            Print("Window", ShownWindow(main));
        }

        Console.WriteLine((EngineHost.QuitRequested ? "Quit after " : "Stopped after ") + EngineHost.Time.ToString("0.0", CultureInfo.InvariantCulture) + " s");
        Console.WriteLine("Window: " + ShownWindow(main));
        Console.WriteLine("Version: " + main.VersionsText.text);
        Console.WriteLine("Online: " + main.OnlineText.text);
        Console.WriteLine("Licence: " + main.LicenceText.text);
    }

    private static void Print(string label, string value)
    {
        string last;
        if (!_printed.TryGetValue(label, out last) || last != value)
        {
            _printed[label] = value;
            Console.WriteLine(label + ": " + value);
        }
    }

    /// <summary>
    /// The shown ones among the main menu and the windows, and the message boxes with their text.
    /// </summary>
    private static string ShownWindow(MainMenuScript main)
    {
        var shown = new List<string>();
        foreach (var window in new[] { main.MainMenu, main.SetupWindow, main.InformationWindow, main.HelpWindow, main.LicenceKeyPanel })
        {
            if (window.activeInHierarchy)
                shown.Add(window.name);
        }
        if (main.ErrorMessageBox.activeInHierarchy)
        {
            var error = main.ErrorMessageBox.GetComponent<ErrorMessageBoxScript>();
            shown.Add("ErrorMessageBox (" + error.HeaderText.text + ": " + error.ErrorMessage.text + ")");
        }
        if (main.UpdateMessageBox.activeInHierarchy)
            shown.Add("UpdateMessageBox (" + main.UpdateMessageBox.GetComponent<UpdateMessageBoxScript>().UpdateMessage.text + ")");
        return shown.Count > 0 ? string.Join(", ", shown) : "-";
    }
}
