using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the engine stand-in afresh, with its own PlayerPrefs folder and the server
/// address pointing at a closed port; it fails when a script threw during the frames.
/// </summary>
public abstract class HostTest : IDisposable
{
    private HttpListener _server;

    protected HostTest()
    {
        Environment.SetEnvironmentVariable("TRAINER_PREFS_DIR", Directory.CreateTempSubdirectory("prefs").FullName);
        Environment.SetEnvironmentVariable("TRAINER_SERVER_URL", "http://127.0.0.1:" + FreePort() + "/");
        EngineHost.Reset();
    }

    /// <summary>
    /// Starts the licence server stand-in on a free port and points the program at it.
    /// </summary>
    protected void StartServer(string newestVersion = "1.0.0")
    {
        int port = FreePort();
        _server?.Close();
        _server = LicenceServer.Start(port, newestVersion, "http://localhost:" + port + "/download");
        Environment.SetEnvironmentVariable("TRAINER_SERVER_URL", "http://127.0.0.1:" + port + "/");
    }

    private static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    protected static void Frames(float seconds = 0.2f)
    {
        EngineHost.RunSeconds(seconds);
    }

    protected static void Until(Func<bool> condition, float maxSeconds = 120)
    {
        Assert.True(EngineHost.RunUntil(condition, maxSeconds));
    }

    /// <summary>
    /// Reads or writes a script's private field, for tries that begin behind the licence check.
    /// </summary>
    protected static object Feld(object o, string name, object value = null)
    {
        var f = o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        if (value != null)
            f.SetValue(o, value);
        return f.GetValue(o);
    }

    public void Dispose()
    {
        _server?.Close();
        Assert.Empty(EngineHost.Errors);
    }
}

/// <summary>
/// The exercise, exam and history windows as the scene holds them: every window inactive under
/// the canvas, the prefabs under an inactive holder, each script's public fields filled with
/// child objects of the types they need, and the windows joined as the inspector joins them.
/// </summary>
public class Szene
{
    public GameObject Canvas = new GameObject("Canvas");
    public GameObject Prefabs = new GameObject("Prefabs");
    public MultipleChoiceOptions McOptions;
    public MultipleChoiceAnleitung McAnleitung;
    public MultipleChoiceScript Mc;
    public MultipleChoiceDescriptionScript McDescription;
    public NotamOptions NotamOptions;
    public NotamAnleitung NotamAnleitung;
    public NotamScript Notam;
    public NotamDescriptionScript NotamDescription;
    public AtisOptions AtisOptions;
    public AtisAnleitung AtisAnleitung;
    public AtisScript Atis;
    public AtisDescriptionScript AtisDescription;
    public PersGespOptions PersGespOptions;
    public PersGespAnleitung PersGespAnleitung;
    public PersGespScript PersGesp;
    public pruefungmodusscript Modus;
    public PruefungAnleitungScript PruefungAnleitung;
    public PruefungScript Pruefung;
    public PruefungResultScript Result;
    public PruefungenOptionsScript History;

    public Szene()
    {
        Prefabs.SetActive(false);
        var uebung = Prefab<SetUebungContentScript>("UebungPrefab");
        uebung.gameObject.AddComponent<Button>().onClick.AddListener(uebung.ButtonPressed);
        var text = Prefab<Text>("TextPrefab").gameObject;
        var line = Prefab<Transform>("LinePrefab").gameObject;

        McOptions = Window<MultipleChoiceOptions>();
        McAnleitung = Window<MultipleChoiceAnleitung>();
        Mc = Window<MultipleChoiceScript>();
        McDescription = Window<MultipleChoiceDescriptionScript>();
        McOptions.UebungPrefab = uebung.gameObject;
        McOptions.MultipleChoiceAnleitungWindow = McAnleitung.gameObject;
        McOptions.PlayerPrefNameAusgewaehlt = "mc_ausgewaehlt";
        McAnleitung.MultipleChoiceWindow = Mc.gameObject;
        Mc.MultipleChoiceOptionsWindow = McOptions.gameObject;
        Mc.MultipleChoiceDescriptionWindow = McDescription.gameObject;

        NotamOptions = Window<NotamOptions>();
        NotamAnleitung = Window<NotamAnleitung>();
        Notam = Window<NotamScript>();
        NotamDescription = Window<NotamDescriptionScript>();
        NotamOptions.UebungPrefab = uebung.gameObject;
        NotamOptions.NotamAnleitungWindow = NotamAnleitung.gameObject;
        NotamOptions.PlayerPrefNameAusgewaehlt = "notam_ausgewaehlt";
        NotamAnleitung.NotamWindow = Notam.gameObject;
        Notam.NotamOptionsWindow = NotamOptions.gameObject;
        Notam.TextPrefab = NotamDescription.TextPrefab = text;
        Notam.LinePrefab = NotamDescription.LinePrefab = line;
        Notam.ButtonPrefab = Prefab<DropDownButton>("DropDownPrefab").gameObject;
        NotamDescription.ButtonPrefab = Prefab<ResultDropDownButtonScript>("ResultDropDownPrefab").gameObject;

        AtisOptions = Window<AtisOptions>();
        AtisAnleitung = Window<AtisAnleitung>();
        Atis = Window<AtisScript>();
        AtisDescription = Window<AtisDescriptionScript>();
        AtisOptions.UebungPrefab = uebung.gameObject;
        AtisOptions.AtisAnleitungWindow = AtisAnleitung.gameObject;
        AtisOptions.PlayerPrefNameAusgewaehlt = "atis_ausgewaehlt";
        AtisAnleitung.AtisWindow = Atis.gameObject;
        Atis.AtisOptionsWindow = AtisOptions.gameObject;

        PersGespOptions = Window<PersGespOptions>();
        PersGespAnleitung = Window<PersGespAnleitung>();
        PersGesp = Window<PersGespScript>();
        PersGespOptions.UebungPrefab = uebung.gameObject;
        PersGespOptions.PersGespAnleitungWindow = PersGespAnleitung.gameObject;
        PersGespOptions.PlayerPrefNameAusgewaehlt = "pictures_ausgewaehlt";
        PersGespAnleitung.PersGespWindow = PersGesp.gameObject;
        PersGesp.PersGespOptionsWindow = PersGespOptions.gameObject;

        Modus = Window<pruefungmodusscript>();
        PruefungAnleitung = Window<PruefungAnleitungScript>();
        Pruefung = Window<PruefungScript>();
        Result = Window<PruefungResultScript>();
        History = Window<PruefungenOptionsScript>();
        Modus.PruefungAnleitungsWindow = PruefungAnleitung.gameObject;
        PruefungAnleitung.PruefungStartScreen = Pruefung.gameObject;
        Mc.PruefungStartScreen = Atis.PruefungStartScreen = Notam.PruefungStartScreen = PersGesp.PruefungStartScreen = Pruefung.gameObject;
        Pruefung.MultipleChoiceAnleitungScreen = McAnleitung.gameObject;
        Pruefung.AtisAnleitungScreen = AtisAnleitung.gameObject;
        Pruefung.NotamAnleitungScreen = NotamAnleitung.gameObject;
        Pruefung.PersGespAnleitungScreen = PersGespAnleitung.gameObject;
        Pruefung.PruefungResultScreen = Result.gameObject;
        Result.Line1Prefab = Prefab<Line1Script>("Line1Prefab").gameObject;
        Result.Line2Prefab = Prefab<Line2Script>("Line2Prefab").gameObject;
        Result.LineHeaderPrefab = Prefab<LineHeadlineScript>("LineHeaderPrefab").gameObject;
        Result.LineButtonPrefab = Prefab<LineButtonScript>("LineButtonPrefab").gameObject;
        Result.LineButtonPrefab2 = Prefab<LineButton2Script>("LineButtonPrefab2").gameObject;
        Result.LineButtonPrefab3 = Prefab<LineButton3Script>("LineButtonPrefab3").gameObject;
        Result.MultipleChoiceDescriptionWindow = McDescription.gameObject;
        Result.AtisDescriptionWindow = AtisDescription.gameObject;
        Result.NotamDescriptionWindow = NotamDescription.gameObject;
        History.UebungPrefab = uebung.gameObject;
        History.PruefungAnleitungWindow = Modus.gameObject;
        History.PruefungResultWindow = Result.gameObject;
    }

    /// <summary>
    /// Shows a window as the main menu's button for it does.
    /// </summary>
    public static void Open(Component window)
    {
        GlobalFunctions.TweenWindow(null, window.gameObject, 0);
    }

    /// <summary>
    /// The exercise list's rows in their order.
    /// </summary>
    public static SetUebungContentScript[] Rows(GameObject contentPanel)
    {
        return contentPanel.transform.Cast<Transform>().Select(t => t.GetComponent<SetUebungContentScript>()).Where(r => r).ToArray();
    }

    private T Window<T>() where T : Component
    {
        return Part<T>(Canvas, typeof(T).Name, false);
    }

    private T Prefab<T>(string name) where T : Component
    {
        return Part<T>(Prefabs, name);
    }

    private static T Part<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent.transform);
        var part = typeof(T) == typeof(Transform) ? go.GetComponent<T>() : go.AddComponent<T>();
        foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(part) == null))
        {
            var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            var values = Array.CreateInstance(type, f.FieldType.IsArray ? 4 : 1);
            for (int i = 0; i < values.Length; i++)
                values.SetValue(Child(go, f.Name + (f.FieldType.IsArray ? i.ToString() : ""), type), i);
            f.SetValue(part, f.FieldType.IsArray ? values : values.GetValue(0));
        }
        return part;
    }

    /// <summary>
    /// A child for one field: a sprite, a component of the field's type, or for a GameObject one
    /// with an image (the progress bars), a button and a "SelectImage" (the answer options).
    /// </summary>
    private static object Child(GameObject parent, string name, Type type)
    {
        if (type == typeof(Sprite))
            return new Sprite { name = name };
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        if (type == typeof(GameObject))
        {
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            Child(go, "SelectImage", typeof(Image));
            return go;
        }
        if (type == typeof(InputField))
            go.AddComponent<Image>();
        if (type == typeof(Transform))
            return go.transform;
        return typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
    }
}
