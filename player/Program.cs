/*
 * Builds in code the two scenes the trainer's scripts expect, a loading scene and a main scene,
 * and runs them frame by frame on EngineHost while printing to the console what a user would see.
 * LoadingScene.Build registers MainScene.Build under MainScene.Name and creates the loader that
 * later asks for that name. MainScene.Build creates every object under an inactive root, fills
 * each script's public fields and button listeners, and only then activates the root. Part<T> uses
 * reflection to fill any public field that is still null, so a new reference field on a script
 * gets a child object without changes here. Program.Main runs frames until quit, Ctrl+C or a time
 * limit, and prints the texts and shown windows each time they change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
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
    /// LoadingScene registers Build under this name and gives the same string to the loader's
    /// SceneName, so the loader finds the scene only while both use this constant.
    /// </summary>
    public const string Name = "MainScene";

    /// <summary>
    /// Builds the scene inactive under the root "Canvas", then activates it, so every OnEnable runs
    /// after the wiring. The returned script reaches the main menu, whose buttons open every other window.
    /// </summary>
    public static MainMenuScript Build()
    {
        // Created outside the canvas, so it is active at once; BuildLicenceKeyPanel later passes
        // it to the licence script.
        var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();

        var root = new GameObject("Canvas");
        // This must come before any AddComponent below, because an inactive root keeps Awake and
        // OnEnable from running while the fields are still null; they run only when the root is
        // activated at the end of Build.
        root.SetActive(false);
        root.AddComponent<Canvas>();
        var main = root.AddComponent<MainMenuScript>();
        // The audio source sits on the root, the same object as MainMenuScript.
        main.audioSource = root.AddComponent<AudioSource>();

        // Texts shown on every screen. Online and licence keep the scene's text until a check sets them.
        main.VersionsText = Child(root, "VersionsText").AddComponent<Text>();
        main.OnlineText = Child(root, "OnlineText").AddComponent<Text>();
        main.OnlineText.text = "Offline";
        main.LicenceText = Child(root, "LicenceText").AddComponent<Text>();
        main.LicenceText.text = "Nicht lizenziert";

        // A plain child with no "Window" tag, so ShownWindow reports it through activeInHierarchy
        // and not through the tag search.
        main.MainMenu = Child(root, "MainMenu");
        // These four windows get the "Window" tag but, unlike the exercise windows made by
        // Window<T>, they start active.
        main.SetupWindow = Window(root, "SetupWindow");
        main.InformationWindow = Window(root, "InformationWindow");
        main.HelpWindow = Window(root, "HelpWindow");
        main.LicenceKeyPanel = Window(root, "LicenceKeyPanel");
        // The main menu's other six buttons are added at the end of BuildExerciseWindows, so these
        // three come first in its child order.
        AddButton(main.MainMenu, "SetupButton", main.SetupButtonClicked);
        AddButton(main.MainMenu, "InformationButton", main.InformationButtonClicked);
        AddButton(main.MainMenu, "HelpButton", main.HelpButtonClicked);

        // The message boxes start hidden and have no tag, so ShownWindow checks them one by one
        // and prints their texts.
        main.ErrorMessageBox = Child(root, "ErrorMessageBox", false);
        var error = main.ErrorMessageBox.AddComponent<ErrorMessageBoxScript>();
        error.HeaderText = Child(main.ErrorMessageBox, "HeaderText").AddComponent<Text>();
        error.ErrorMessage = Child(main.ErrorMessageBox, "ErrorMessage").AddComponent<Text>();
        AddButton(main.ErrorMessageBox, "OKButton", error.OKButtonPressed);

        main.UpdateMessageBox = Child(root, "UpdateMessageBox", false);
        var update = main.UpdateMessageBox.AddComponent<UpdateMessageBoxScript>();
        update.UpdateMessage = Child(main.UpdateMessageBox, "UpdateMessage").AddComponent<Text>();
        // The update box needs the menu script; the error box gets no such link.
        update.mainMenuScript = main;
        AddButton(main.UpdateMessageBox, "YesButton", update.YesButtonPressed);
        AddButton(main.UpdateMessageBox, "NoButton", update.NoButtonPressed);

        // AddButton returns the Button component, but CloseButton is a GameObject field;
        // CloseButtonScript then goes on the same object as the Button.
        main.CloseButton = AddButton(root, "CloseButton", main.BackButtonClicked).gameObject;
        main.CloseButton.AddComponent<CloseButtonScript>();

        // Order matters here. BuildLicenceKeyPanel reads main.ErrorMessageBox and
        // main.LicenceKeyPanel, so it must run after both are set. BuildExerciseWindows adds
        // buttons to main.MainMenu, so that must exist first.
        BuildSetupWindow(main.SetupWindow);
        // The loading window starts hidden and is referenced only by the licence script.
        BuildLicenceKeyPanel(main, eventSystem, Child(root, "LoadingWindow", false));
        BuildExerciseWindows(main, root);

        // Activating the root runs every script's Awake and OnEnable under the now-active
        // hierarchy, except on children created inactive.
        root.SetActive(true);
        return main;
    }

    private static void BuildSetupWindow(GameObject window)
    {
        var setup = window.AddComponent<SetupWindow>();
        // Only the two multiple-choice mode toggles join this group, so turning one on turns the
        // other off; the other five toggles stay independent.
        var group = window.AddComponent<ToggleGroup>();
        // AddToggle makes every value change call SaveData, so each switch saves the whole setup
        // at once.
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

        // The question box starts hidden; its three answer buttons call its own script and not the
        // setup window.
        setup.QuestionBox = Child(window, "QuestionBox", false);
        var question = setup.QuestionBox.AddComponent<QuestionBoxScript>();
        question.Question = Child(setup.QuestionBox, "Question").AddComponent<Text>();
        AddButton(setup.QuestionBox, "YesButton", question.YesButtonClicked);
        AddButton(setup.QuestionBox, "NoButton", question.NoButtonClicked);
        AddButton(setup.QuestionBox, "CancelButton", question.CancelButtonPressed);

        setup.ErklaerungBox = Child(window, "ErklaerungBox", false);
        var box = setup.ErklaerungBox;
        // The OK button hides the box through the captured local, so it keeps hiding this object
        // even if setup.ErklaerungBox is later reassigned.
        AddButton(box, "OKButton", () => box.SetActive(false));
    }

    private static void BuildLicenceKeyPanel(MainMenuScript main, EventSystem eventSystem, GameObject loadingWindow)
    {
        // The panel was already created and tagged by Window in Build; here it only gets its
        // script and children.
        var panel = main.LicenceKeyPanel;
        var licence = panel.AddComponent<LicenceKeyWindowScript>();
        licence.mainMenuScript = main;
        licence.ErrorMessageBox = main.ErrorMessageBox;
        licence.LoadingWindow = loadingWindow;
        licence.eventSystem = eventSystem;
        // The icons are bare named sprites with no image data; they let the script and a reader
        // tell which icon an Image shows.
        licence.CorrectIcon = new Sprite { name = "CorrectIcon" };
        licence.WrongIcon = new Sprite { name = "WrongIcon" };

        // Each listener ignores the new string and only tells the script which field changed. The
        // key parts pass 0 to 3, and the manual fields pass 0 to 5.
        licence.EMailAddress = AddInputField(panel, "EMailAddress", s => licence.InputFieldChanged());
        licence.Lic1 = AddInputField(panel, "Lic1", s => licence.LicenceKeyChanged(0));
        licence.Lic2 = AddInputField(panel, "Lic2", s => licence.LicenceKeyChanged(1));
        licence.Lic3 = AddInputField(panel, "Lic3", s => licence.LicenceKeyChanged(2));
        licence.Lic4 = AddInputField(panel, "Lic4", s => licence.LicenceKeyChanged(3));
        licence.CorrectWrongIconEMail = Child(panel, "CorrectWrongIconEMail").AddComponent<Image>();
        licence.CorrectWrongIconLicenceKey = Child(panel, "CorrectWrongIconLicenceKey").AddComponent<Image>();
        licence.RegisterButton = AddButton(panel, "RegisterButton", licence.RegisterButtonPressed);

        // The frame starts hidden, and the hardware key text and the six manual fields are its
        // children, so all of them show only while the frame is active.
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

    /// <summary>
    /// The exercise, exam and history windows: every window under the canvas, the prefabs under an
    /// inactive holder, each script's public fields filled with child objects of the types they need,
    /// and the windows joined as the inspector joins them. The main menu's buttons open the entry windows.
    /// </summary>
    private static void BuildExerciseWindows(MainMenuScript main, GameObject root)
    {
        // The holder is inactive and sits outside the canvas, so its children are never active in
        // the hierarchy and serve only as templates that scripts copy.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // This one prefab is shared by the four options windows and the exam history.
        var uebung = Part<SetUebungContentScript>(prefabs, "UebungPrefab");
        // The prefab's own Button calls its script's ButtonPressed.
        uebung.gameObject.AddComponent<Button>().onClick.AddListener(uebung.ButtonPressed);
        var text = Part<Text>(prefabs, "TextPrefab").gameObject;
        var line = Part<Transform>(prefabs, "LinePrefab").gameObject;

        // Each exercise has four windows. The options window opens the Anleitung window, that
        // opens the exercise window, and the exercise window links back to the options window.
        var mcOptions = Window<MultipleChoiceOptions>(root);
        var mcAnleitung = Window<MultipleChoiceAnleitung>(root);
        var mc = Window<MultipleChoiceScript>(root);
        var mcDescription = Window<MultipleChoiceDescriptionScript>(root);
        mcOptions.UebungPrefab = uebung.gameObject;
        mcOptions.MultipleChoiceAnleitungWindow = mcAnleitung.gameObject;
        // These pref keys must differ between windows, or two windows would read and overwrite
        // each other's saved selection and scroll position.
        mcOptions.PlayerPrefNameAusgewaehlt = "mc_ausgewaehlt";
        mcOptions.PlayerPrefNameScrollrectPosition = "mc_scrollrect";
        mcAnleitung.MultipleChoiceWindow = mc.gameObject;
        mc.MultipleChoiceOptionsWindow = mcOptions.gameObject;
        mc.MultipleChoiceDescriptionWindow = mcDescription.gameObject;

        var notamOptions = Window<NotamOptions>(root);
        var notamAnleitung = Window<NotamAnleitung>(root);
        var notam = Window<NotamScript>(root);
        var notamDescription = Window<NotamDescriptionScript>(root);
        notamOptions.UebungPrefab = uebung.gameObject;
        notamOptions.NotamAnleitungWindow = notamAnleitung.gameObject;
        notamOptions.PlayerPrefNameAusgewaehlt = "notam_ausgewaehlt";
        notamOptions.PlayerPrefNameScrollrectPosition = "notam_scrollrect";
        notamAnleitung.NotamWindow = notam.gameObject;
        notam.NotamOptionsWindow = notamOptions.gameObject;
        // The NOTAM window and its description share the same text and line prefab objects.
        notam.TextPrefab = notamDescription.TextPrefab = text;
        notam.LinePrefab = notamDescription.LinePrefab = line;
        // The exercise window and the description use different drop-down prefabs, each with its
        // own script type.
        notam.ButtonPrefab = Part<DropDownButton>(prefabs, "DropDownPrefab").gameObject;
        notamDescription.ButtonPrefab = Part<ResultDropDownButtonScript>(prefabs, "ResultDropDownPrefab").gameObject;

        var atisOptions = Window<AtisOptions>(root);
        var atisAnleitung = Window<AtisAnleitung>(root);
        var atis = Window<AtisScript>(root);
        var atisDescription = Window<AtisDescriptionScript>(root);
        atisOptions.UebungPrefab = uebung.gameObject;
        atisOptions.AtisAnleitungWindow = atisAnleitung.gameObject;
        atisOptions.PlayerPrefNameAusgewaehlt = "atis_ausgewaehlt";
        atisOptions.PlayerPrefNameScrollrectPosition = "atis_scrollrect";
        atisAnleitung.AtisWindow = atis.gameObject;
        atis.AtisOptionsWindow = atisOptions.gameObject;

        var persGespOptions = Window<PersGespOptions>(root);
        var persGespAnleitung = Window<PersGespAnleitung>(root);
        var persGesp = Window<PersGespScript>(root);
        persGespOptions.UebungPrefab = uebung.gameObject;
        persGespOptions.PersGespAnleitungWindow = persGespAnleitung.gameObject;
        persGespOptions.PlayerPrefNameAusgewaehlt = "pictures_ausgewaehlt";
        persGespOptions.PlayerPrefNameScrollrectPosition = "pictures_scrollrect";
        persGespAnleitung.PersGespWindow = persGesp.gameObject;
        persGesp.PersGespOptionsWindow = persGespOptions.gameObject;

        // Exam flow: the modus window opens the exam Anleitung window, which opens PruefungScript.
        // That script opens the exercises' Anleitung screens and finally the result window.
        var modus = Window<pruefungmodusscript>(root);
        var pruefungAnleitung = Window<PruefungAnleitungScript>(root);
        var pruefung = Window<PruefungScript>(root);
        var result = Window<PruefungResultScript>(root);
        var history = Window<PruefungenOptionsScript>(root);
        modus.PruefungAnleitungsWindow = pruefungAnleitung.gameObject;
        pruefungAnleitung.PruefungStartScreen = pruefung.gameObject;
        // All four exercise windows point back to the same exam window.
        mc.PruefungStartScreen = atis.PruefungStartScreen = notam.PruefungStartScreen = persGesp.PruefungStartScreen = pruefung.gameObject;
        pruefung.MultipleChoiceAnleitungScreen = mcAnleitung.gameObject;
        pruefung.AtisAnleitungScreen = atisAnleitung.gameObject;
        pruefung.NotamAnleitungScreen = notamAnleitung.gameObject;
        pruefung.PersGespAnleitungScreen = persGespAnleitung.gameObject;
        pruefung.PruefungResultScreen = result.gameObject;
        // The six row prefabs the result window builds its table from, each with its own script
        // type.
        result.Line1Prefab = Part<Line1Script>(prefabs, "Line1Prefab").gameObject;
        result.Line2Prefab = Part<Line2Script>(prefabs, "Line2Prefab").gameObject;
        result.LineHeaderPrefab = Part<LineHeadlineScript>(prefabs, "LineHeaderPrefab").gameObject;
        result.LineButtonPrefab = Part<LineButtonScript>(prefabs, "LineButtonPrefab").gameObject;
        result.LineButtonPrefab2 = Part<LineButton2Script>(prefabs, "LineButtonPrefab2").gameObject;
        result.LineButtonPrefab3 = Part<LineButton3Script>(prefabs, "LineButtonPrefab3").gameObject;
        // The result window links to the multiple-choice, ATIS and NOTAM description windows;
        // PersGesp has no description window here.
        result.MultipleChoiceDescriptionWindow = mcDescription.gameObject;
        result.AtisDescriptionWindow = atisDescription.gameObject;
        result.NotamDescriptionWindow = notamDescription.gameObject;
        // The history reuses the Uebung prefab, and its PruefungAnleitungWindow field receives the
        // modus window.
        history.UebungPrefab = uebung.gameObject;
        history.PruefungAnleitungWindow = modus.gameObject;
        history.PruefungResultWindow = result.gameObject;

        // Each lambda captures its window object, so MenuButtonClicked gets the window to open
        // instead of a name.
        AddButton(main.MainMenu, "MultipleChoiceButton", () => main.MenuButtonClicked(mcOptions.gameObject));
        AddButton(main.MainMenu, "AtisButton", () => main.MenuButtonClicked(atisOptions.gameObject));
        AddButton(main.MainMenu, "NotamButton", () => main.MenuButtonClicked(notamOptions.gameObject));
        AddButton(main.MainMenu, "PersGespButton", () => main.MenuButtonClicked(persGespOptions.gameObject));
        AddButton(main.MainMenu, "PruefungButton", () => main.MenuButtonClicked(modus.gameObject));
        AddButton(main.MainMenu, "PruefungenButton", () => main.MenuButtonClicked(history.gameObject));
    }

    private static T Window<T>(GameObject root) where T : Component
    {
        // The object is named after the script type, so Window<AtisScript> gives an inactive
        // object named "AtisScript".
        var window = Part<T>(root, typeof(T).Name, false);
        window.gameObject.tag = "Window";
        return window;
    }

    private static T Part<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        var go = Child(parent, name, active);
        // Every GameObject already has a Transform, which cannot be added twice, so a Transform
        // part takes the existing one; LinePrefab is built this way.
        var part = typeof(T) == typeof(Transform) ? go.GetComponent<T>() : go.AddComponent<T>();
        // Only public instance fields that are still null are filled, so values set by
        // initializers or earlier assignments stay. Value-type fields never read as null and are
        // never touched.
        foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(part) == null))
        {
            // An array field gets four children named with the field name plus 0 to 3, so a Text[]
            // field X gets X0, X1, X2 and X3, each holding a Text.
            var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            // A single field still goes through a one-element array, which is unwrapped when the
            // field is set.
            var values = Array.CreateInstance(type, f.FieldType.IsArray ? 4 : 1);
            for (int i = 0; i < values.Length; i++)
                values.SetValue(FieldObject(go, f.Name + (f.FieldType.IsArray ? i.ToString() : ""), type), i);
            f.SetValue(part, f.FieldType.IsArray ? values : values.GetValue(0));
        }
        return part;
    }

    /// <summary>
    /// A child for one field: a sprite, a component of the field's type, or for a GameObject one
    /// with an image (the progress bars), a button and a "SelectImage" (the answer options).
    /// </summary>
    private static object FieldObject(GameObject parent, string name, Type type)
    {
        // A Sprite is not a component, so it gets no child object, only a bare sprite named after
        // the field.
        if (type == typeof(Sprite))
            return new Sprite { name = name };
        var go = Child(parent, name);
        if (type == typeof(GameObject))
        {
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            Child(go, "SelectImage").AddComponent<Image>();
            // A GameObject field receives the child object itself and not a component.
            return go;
        }
        // An InputField also gets an Image, then falls through to the generic AddComponent below.
        if (type == typeof(InputField))
            go.AddComponent<Image>();
        // The child's own Transform is returned, since one cannot be added.
        if (type == typeof(Transform))
            return go.transform;
        // The component type is known only at run time, so the generic AddComponent is closed over
        // it through reflection; its return value is the new component.
        return typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
    }

    private static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before the active flag, so a child marked active under an inactive
        // parent is still inactive in the hierarchy.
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
        // The new value is ignored; SaveData is called with no argument on every change.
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

/// <summary>
/// The host's part of the loading scene, where the program starts: a loader whose SceneName names
/// the main scene, which is registered under that name, and a loading canvas whose progress text,
/// bar and wait button carry LSSAssetsFinder.
/// </summary>
public static class LoadingScene
{
    public static GameObject Build()
    {
        // The builder is registered before the loader exists, so it is already there whenever
        // LoadSceneScript asks for MainScene.Name.
        EngineHost.RegisterScene(MainScene.Name, () => MainScene.Build());
        // The loader is a separate object outside the loading canvas.
        new GameObject("SceneLoader").AddComponent<LoadSceneScript>().SceneName = MainScene.Name;

        var canvas = new GameObject("LoadingCanvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<LSSAssetsFinder>();
        // ProgressText must stay the first Text under the canvas, because Program.Main takes the
        // first Text found as the progress text.
        Part(canvas, "ProgressText").AddComponent<Text>();
        Part(canvas, "ProgressBar").AddComponent<Image>();
        var button = Part(canvas, "WaitButton");
        button.AddComponent<Image>();
        button.AddComponent<Button>();
        return canvas;
    }

    private static GameObject Part(GameObject canvas, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(canvas.transform);
        // Unlike MainScene's helpers, every part here carries its own LSSAssetsFinder.
        go.AddComponent<LSSAssetsFinder>();
        return go;
    }
}

public static class Program
{
    /// <summary>
    /// Holds the last value printed for each label, so Print writes a line only when a value
    /// changes.
    /// </summary>
    private static readonly Dictionary<string, string> _printed = new Dictionary<string, string>();

    /// <summary>
    /// Runs from the loading screen in real time until the program quits, Ctrl+C, or for the seconds given.
    /// </summary>
    public static void Main(string[] args)
    {
        // The value is parsed in the invariant culture, so "2.5" works under any locale; a
        // non-number throws. With no argument the limit is float.MaxValue, which means no limit.
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : float.MaxValue;
        bool stopped = false;
        Console.CancelKeyPress += (sender, e) =>
        {
            // Cancelling the default termination ends the loop normally, so the final summary
            // still prints after Ctrl+C.
            e.Cancel = true;
            stopped = true;
        };

        // The host is reset before the scene is built, so no objects or time are left from an
        // earlier run.
        EngineHost.Reset();
        EngineHost.RealTime = true;
        // The true argument includes inactive objects, and index 0 is the ProgressText from
        // LoadingScene.Build.
        var progress = LoadingScene.Build().transform.GetComponentsInChildren<Text>(true)[0];
        MainMenuScript main = null;
        while (!EngineHost.QuitRequested && !stopped && EngineHost.Time < seconds)
        {
            // The main scene is shown from its first frame on, once its Start has run.
            main = main ?? UnityEngine.Object.FindObjectOfType<MainMenuScript>();
            EngineHost.RunFrame();
            // Empty progress text is skipped, so nothing prints before the loader writes any.
            if (progress.text != "")
                Print("Loading", progress.text);
            // Until the main scene exists, only loading progress is printed.
            if (main == null)
                continue;
            Print("Version", main.VersionsText.text);
            Print("Online", main.OnlineText.text);
            Print("Licence", main.LicenceText.text);
            Print("Window", ShownWindow(main));
        }

        // The time prints with one decimal, so 12.345 s appears as "12.3 s".
        Console.WriteLine((EngineHost.QuitRequested ? "Quit after " : "Stopped after ") + EngineHost.Time.ToString("0.0", CultureInfo.InvariantCulture) + " s");
        // If the main scene never loaded, only the time line is printed.
        if (main == null)
            return;
        Console.WriteLine("Window: " + ShownWindow(main));
        Console.WriteLine("Version: " + main.VersionsText.text);
        Console.WriteLine("Online: " + main.OnlineText.text);
        Console.WriteLine("Licence: " + main.LicenceText.text);
    }

    private static void Print(string label, string value)
    {
        string last;
        // A label seen for the first time is always printed.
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
        if (main.MainMenu.activeInHierarchy)
            shown.Add(main.MainMenu.name);
        // The tag search is relied on to return active objects only, as in Unity, so hidden
        // windows are left out; they appear in the order the search returns them.
        shown.AddRange(GameObject.FindGameObjectsWithTag("Window").Select(w => w.name));
        if (main.ErrorMessageBox.activeInHierarchy)
        {
            var error = main.ErrorMessageBox.GetComponent<ErrorMessageBoxScript>();
            shown.Add("ErrorMessageBox (" + error.HeaderText.text + ": " + error.ErrorMessage.text + ")");
        }
        if (main.UpdateMessageBox.activeInHierarchy)
            shown.Add("UpdateMessageBox (" + main.UpdateMessageBox.GetComponent<UpdateMessageBoxScript>().UpdateMessage.text + ")");
        // With nothing shown, the result is "-" and not an empty string.
        return shown.Count > 0 ? string.Join(", ", shown) : "-";
    }
}
