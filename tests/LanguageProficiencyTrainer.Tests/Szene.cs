using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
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
/// The main scene as the player builds it, begun behind the licence check: once the start has shown
/// the licence panel, the check's own state is set to valid (no key is made) and the close button
/// returns to the main menu. The windows are found by their scripts.
/// </summary>
public class Szene
{
    public MainMenuScript Main = MainScene.Build();
    public MultipleChoiceOptions McOptions => Fenster<MultipleChoiceOptions>();
    public MultipleChoiceAnleitung McAnleitung => Fenster<MultipleChoiceAnleitung>();
    public MultipleChoiceScript Mc => Fenster<MultipleChoiceScript>();
    public MultipleChoiceDescriptionScript McDescription => Fenster<MultipleChoiceDescriptionScript>();
    public NotamOptions NotamOptions => Fenster<NotamOptions>();
    public NotamAnleitung NotamAnleitung => Fenster<NotamAnleitung>();
    public NotamScript Notam => Fenster<NotamScript>();
    public NotamDescriptionScript NotamDescription => Fenster<NotamDescriptionScript>();
    public AtisOptions AtisOptions => Fenster<AtisOptions>();
    public AtisAnleitung AtisAnleitung => Fenster<AtisAnleitung>();
    public AtisScript Atis => Fenster<AtisScript>();
    public AtisDescriptionScript AtisDescription => Fenster<AtisDescriptionScript>();
    public PersGespOptions PersGespOptions => Fenster<PersGespOptions>();
    public PersGespAnleitung PersGespAnleitung => Fenster<PersGespAnleitung>();
    public PersGespScript PersGesp => Fenster<PersGespScript>();
    public pruefungmodusscript Modus => Fenster<pruefungmodusscript>();
    public PruefungAnleitungScript PruefungAnleitung => Fenster<PruefungAnleitungScript>();
    public PruefungScript Pruefung => Fenster<PruefungScript>();
    public PruefungResultScript Result => Fenster<PruefungResultScript>();
    public PruefungenOptionsScript History => Fenster<PruefungenOptionsScript>();

    public Szene()
    {
        EngineHost.RunFrame();
        Assert.True(EngineHost.RunUntil(() => Main.LicenceKeyPanel.activeSelf, 5));
        Lizenz(Main, "Valid");
        Main.CloseButton.GetComponent<Button>().onClick.Invoke();
    }

    public static void Lizenz(MainMenuScript main, string state)
    {
        var f = typeof(MainMenuScript).GetField("_licenceStatus", BindingFlags.NonPublic | BindingFlags.Instance);
        f.SetValue(main, Enum.Parse(f.FieldType, state));
    }

    /// <summary>
    /// Presses the main menu's button, going back to the menu with the close button first.
    /// </summary>
    public void Open(string button)
    {
        if (!Main.MainMenu.activeSelf)
            Main.CloseButton.GetComponent<Button>().onClick.Invoke();
        GlobalFunctions.getChildGameObject(Main.MainMenu, button).GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// The exercise list's rows in their order.
    /// </summary>
    public static SetUebungContentScript[] Rows(GameObject contentPanel)
    {
        return contentPanel.transform.Cast<Transform>().Select(t => t.GetComponent<SetUebungContentScript>()).Where(r => r).ToArray();
    }

    private T Fenster<T>() where T : Component
    {
        return Main.transform.GetComponentsInChildren<T>(true).Single();
    }
}
