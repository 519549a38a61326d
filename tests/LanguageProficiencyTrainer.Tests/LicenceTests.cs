/*
 * Runs the licence window and the main menu's licence and update checks on the built main scene,
 * with or without a local server started by StartServer. Start builds the scene, waits until the
 * licence panel is shown and keeps the licence and error box scripts; Enter then fills a
 * well-formed key through the clipboard and an e-mail address, so that each test begins from the
 * same entered state.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class LicenceTests : HostTest
{
    private MainMenuScript _main;
    private LicenceKeyWindowScript _licence;
    private ErrorMessageBoxScript _error;

    private void Start()
    {
        _main = MainScene.Build();
        Frames();
        Until(() => _main.LicenceKeyPanel.activeInHierarchy, 5);
        _licence = _main.LicenceKeyPanel.GetComponent<LicenceKeyWindowScript>();
        _error = _main.ErrorMessageBox.GetComponent<ErrorMessageBoxScript>();
    }

    // Well-formed but made of arbitrary letters: it fails the key check.
    private void Enter()
    {
        // The key is put on the clipboard, and after a frame it is expected in the four Lic
        // fields, split at the dashes.
        GUIUtility.systemCopyBuffer = "ABCD-EFGH-IJKL-MNOP";
        Frames();
        _licence.EMailAddress.text = "pilot@example.com";
    }

    [Fact]
    public void EntryChecksFieldsFillsKeyFromClipboardAndTabs()
    {
        Start();
        _licence.EMailAddress.text = "kein-at.example.com";
        Assert.Equal(_licence.WrongIcon, _licence.CorrectWrongIconEMail.sprite);
        Assert.True(_licence.CorrectWrongIconEMail.enabled);

        Enter();
        Assert.Equal(new[] { "ABCD", "EFGH", "IJKL", "MNOP" }, new[] { _licence.Lic1.text, _licence.Lic2.text, _licence.Lic3.text, _licence.Lic4.text });
        Assert.Equal(_licence.CorrectIcon, _licence.CorrectWrongIconEMail.sprite);
        Assert.Equal(_licence.WrongIcon, _licence.CorrectWrongIconLicenceKey.sprite);
        Assert.True(_licence.CorrectWrongIconLicenceKey.enabled);
        // Register stays disabled because the key is marked wrong, even though the e-mail is
        // accepted.
        Assert.False(_licence.RegisterButton.interactable);

        Assert.Same(_licence.EMailAddress.gameObject, EventSystem.current.currentSelectedGameObject);
        // Tab moves the selection from the e-mail field through the four key fields and then back
        // to the e-mail field.
        foreach (var field in new[] { _licence.Lic1, _licence.Lic2, _licence.Lic3, _licence.Lic4, _licence.EMailAddress })
        {
            EngineHost.PressKey(KeyCode.Tab);
            EngineHost.RunFrame();
            Assert.Same(field.gameObject, EventSystem.current.currentSelectedGameObject);
        }
    }

    [Fact]
    public void RegisterOnlineIsRefusedAndOkClosesWithoutLicence()
    {
        StartServer();
        Start();
        Enter();
        // With the server running, the key is refused online: an error appears, the loading window
        // is closed, no key is stored, and OK requests quitting.
        _licence.RegisterButtonPressed();
        Until(() => _main.ErrorMessageBox.activeSelf, 5);

        Assert.Contains("nicht gültig", _error.ErrorMessage.text);
        Assert.False(_licence.LoadingWindow.activeSelf);
        Assert.False(PlayerPrefs.HasKey(PrefNames.LicenceKey));
        _error.OKButtonPressed();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void RegisterOfflineLeadsToManualActivationThatRefusesWrongCode()
    {
        Start();
        Enter();
        // Without StartServer no server answers, so registration reports that there is no internet
        // connection, and OK opens manual activation instead of quitting.
        _licence.RegisterButtonPressed();
        Assert.Contains("nicht mit dem Internet verbunden", _error.ErrorMessage.text);
        _error.OKButtonPressed();

        Assert.True(_licence.ManualActivationFrame.activeSelf);
        string id = SystemInfo.deviceUniqueIdentifier;
        // The hardware key shown is the last 12 characters of the device identifier, in upper
        // case.
        Assert.Equal("Hardware-Key: " + id.Substring(id.Length - 12).ToUpper(), _licence.HardwareKey.text);
        foreach (var man in new[] { _licence.Man1, _licence.Man2, _licence.Man3, _licence.Man4, _licence.Man5, _licence.Man6 })
            man.text = "ZZ";
        Assert.Equal(_licence.WrongIcon, _licence.CorrectWrongIconManualActivation.sprite);
        Assert.True(_licence.CorrectWrongIconManualActivation.enabled);
        Assert.False(_licence.RegisterButton.interactable);
        // Six fields of ZZ are refused, Register stays disabled, and CheckLicenceKey still reports
        // no licence.
        Assert.False(_main.CheckLicenceKey());
    }

    [Fact]
    public void RecheckOfStoredKeyRefusedByServerMarksInvalid()
    {
        StartServer();
        Start();
        // The panel is hidden first, so that the assert below shows the refused recheck opening it
        // again.
        _main.LicenceKeyPanel.SetActive(false);
        Szene.Lizenz(_main, "ValidButNotChecked");
        // CheckLicenceWWW is private, so it is looked up by reflection, and its IEnumerator is
        // started as a coroutine with a prepared POST request.
        var check = typeof(MainMenuScript).GetMethod("CheckLicenceWWW", BindingFlags.NonPublic | BindingFlags.Instance);
        _main.StartCoroutine((IEnumerator)check.Invoke(_main, new object[] { GlobalFunctions.PrepareWWW("licence/checklicence/ABCD-EFGH-IJKL-MNOP", "POST") }));
        Until(() => _main.ErrorMessageBox.activeSelf, 5);

        Assert.Equal("UNGÜLTIG", _main.LicenceText.text);
        Assert.Contains("nicht gültig", _error.ErrorMessage.text);
        Assert.True(_main.LicenceKeyPanel.activeSelf);
        Assert.Equal("Invalid", Feld(_main, "_licenceStatus").ToString());
    }

    [Fact]
    public void UpdateCheckShowsBoxOnlyForNewerVersion()
    {
        // While the server reports the running version no update box appears; with 9.9.9 and
        // _updatedChecked reset, the check runs again and the box appears.
        StartServer(Application.version);
        Start();
        Szene.Lizenz(_main, "Valid");
        Frames(0.5f);
        Assert.False(_main.UpdateMessageBox.activeSelf);

        StartServer("9.9.9");
        Feld(_main, "_updatedChecked", false);
        Until(() => _main.UpdateMessageBox.activeSelf, 5);
        var box = _main.UpdateMessageBox.GetComponent<UpdateMessageBoxScript>();
        Assert.Contains("9.9.9", box.UpdateMessage.text);
        box.NoButtonPressed();
        Assert.False(_main.UpdateMessageBox.activeSelf);
        box.YesButtonPressed();
        Assert.EndsWith("/download", EngineHost.LastOpenedUrl);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void StoredKeyCheckRefusesMalformedOrWrongKeys()
    {
        Start();
        PlayerPrefs.SetString(PrefNames.ManualActivationHash, "00");
        PlayerPrefs.SetString(PrefNames.ManualActivationKey, "00");
        // A key with only two groups, one whose last group has five letters, and a well-formed but
        // wrong key must all be refused, and each one reopens the panel.
        foreach (var key in new[] { "ABCD-EFGH", "ABCD-EFGH-IJKL-MNOPQ", "ABCD-EFGH-IJKL-MNOP" })
        {
            PlayerPrefs.SetString(PrefNames.LicenceKey, key);
            _main.LicenceKeyPanel.SetActive(false);
            _main.CheckLicence();
            Assert.False(_main.CheckLicenceKey());
            Assert.True(_main.LicenceKeyPanel.activeSelf);
        }
    }
}
