/*
 * Drives the program's main menu and its licence gate. On web, iPhone and Android builds the
 * program counts as licensed at once. On other platforms Start first asks the server whether the
 * program is online, and that reply then triggers CheckLicence, which checks the stored key
 * locally and, when online, confirms it with the server. Update waits until the licence reaches
 * Valid and then starts one update check, which shows the update box if an update is available.
 * The button handlers tween sub-windows in and set _isInSubMenu, and BackButtonClicked uses that
 * flag to return to the menu or quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour
{
    /// <summary>
    /// NotChecked holds until the first check. ValidButNotChecked means the key and device hash
    /// passed locally but the server has not confirmed them. Valid comes from server confirmation,
    /// from manual activation, or from running on web or mobile. Invalid covers every failed check.
    /// </summary>
    private enum LicenceState
    {
        NotChecked,
        ValidButNotChecked,
        Valid,
        Invalid
    }

    public GameObject MainMenu;
    public AudioSource audioSource;
    public GameObject SetupWindow;
    public GameObject InformationWindow;
    public GameObject HelpWindow;
    public GameObject LicenceKeyPanel;
    public Text LicenceText;
    public Text OnlineText;
    public GameObject ErrorMessageBox;
    public GameObject UpdateMessageBox;
    public GameObject CloseButton;
    public Text VersionsText;
    /// <summary>
    /// True while a window opened through one of the button handlers is showing. BackButtonClicked
    /// reads it to choose between returning to the menu and quitting.
    /// </summary>
    private bool _isInSubMenu;

    private bool _isOnline;
    /// <summary>
    /// Set when the update check starts, so Update triggers that check only once per run.
    /// </summary>
    private bool _updatedChecked;
    private LicenceState _licenceStatus = LicenceState.NotChecked;

    public bool IsOnline
    {
        get { return _isOnline; }
    }

    // Use this for initialization
    private void Start()
    {
        Application.targetFrameRate = 15;
        GlobalFunctions.DisableTag("Window");
        MainMenu.SetActive(true);

        int x = Screen.currentResolution.width;
        int y = Screen.currentResolution.height;
        Debug.Log(x + " x " + y);

        GlobalFunctions.SetActualScreenObject(GlobalFunctions.getChildGameObject(gameObject, "MainMenu", true));

        // Web and mobile builds skip the online and licence requests, so Update never starts an
        // update check there.
        if (Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            _licenceStatus = LicenceState.Valid;
            CloseButton.SetActive(false);
            LicenceText.color = ProgramColors.greenColor;
            LicenceText.text = "Lizenziert";
            OnlineText.text = "";
        }
        else
        {
            // The reply to this request sets the online state. The coroutine then goes on to
            // CheckLicence, so the licence check always runs after the online check.
            StartCoroutine(CheckOnlineModeWWW(GlobalFunctions.PrepareWWW("dummy")));
        }

        audioSource.Stop();
        VersionsText.text = "Language Proficiency Trainer - Version " + GlobalFunctions.GetVersion(false);
    }

    private void Update()
    {
        if (Application.platform != RuntimePlatform.WebGLPlayer && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
            // Runs every frame because the status becomes Valid later and asynchronously, in
            // CheckLicenceWWW or CheckLicenceKey, rather than during Start.
            if (!_updatedChecked && _licenceStatus == LicenceState.Valid)
            {
                _updatedChecked = true;
                CheckForUpdates();
            }
        }
    }

    private void CheckForUpdates()
    {
        var pc = new CheckProgramUpdatesClass
        {
            FromVersion = GlobalFunctions.GetVersion(false),
            LicenceKey = PlayerPrefs.GetString(PrefNames.LicenceKey, "")
        };

        // Any operating system string that does not contain "OS X" is reported as "Windows".
        pc.OperationSystem = SystemInfo.operatingSystem.Contains("OS X") ? "OSX" : "Windows";
        pc.ProgramId = 3;

        Debug.Log(SystemInfo.operatingSystem);

        var json = JsonConvert.SerializeObject(pc, Formatting.None);
        StartCoroutine(CheckForUpdatesWWW(GlobalFunctions.PrepareWWW("programupdates/checkupdate", json)));
    }

    /// <summary>
    /// Stays silent if the request failed, the reply is empty, or the reply contains "ERROR". Only
    /// the UpdateAvailable state opens the update box.
    /// </summary>
    private IEnumerator CheckForUpdatesWWW(WWW w1)
    {
        yield return w1;
        Debug.Log("Check for Updates complete");
        if (string.IsNullOrEmpty(w1.error) && !string.IsNullOrEmpty(w1.text))
        {
            if (!w1.text.Contains("ERROR"))
            {
                var result = JsonConvert.DeserializeObject<ProgramUpdateResultClass>(w1.text);
                if (result.Updatestate == UpdateStates.UpdateAvailable)
                {
                    UpdateMessageBox.GetComponent<UpdateMessageBoxScript>().Setdata(result);
                    UpdateMessageBox.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Überprüfung genau zu dem Zeitpunkt wenn die Seite geladen wurde ob der User Online ist.
    /// siehe start methode
    /// </summary>
    private IEnumerator CheckOnlineModeWWW(WWW w1)
    {
        yield return w1;

        // If the request fails or the reply is empty, the online label and _isOnline keep their
        // earlier values (false by default), and the licence check below still runs.
        if (string.IsNullOrEmpty(w1.error) && !string.IsNullOrEmpty(w1.text))
        {
            if (w1.text == "OK")
            {
                OnlineText.text = "Online";
                OnlineText.color = ProgramColors.greenColor;
                _isOnline = true;
            }
            else
            {
                OnlineText.text = "Offline";
                OnlineText.color = ProgramColors.White;
                _isOnline = false;
            }
        }

        if (Application.platform != RuntimePlatform.WebGLPlayer && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
            CheckLicence();
        }
    }

    public void PlayClickSound()
    {
        GlobalFunctions.PlayClickSound(audioSource);
    }

    /// <summary>
    /// Opening a window passes 0 to TweenWindow, while returning to the menu passes 1. The close
    /// button is shown so the user can leave the sub-window.
    /// </summary>
    public void MenuButtonClicked(GameObject subMenu)
    {
        GlobalFunctions.PlayClickSound(audioSource);
        GlobalFunctions.TweenWindow(null, subMenu, 0);
        _isInSubMenu = true;
        CloseButton.SetActive(true);
    }

    public void HelpButtonClicked()
    {
        GlobalFunctions.TweenWindow(null, HelpWindow, 0);
        _isInSubMenu = true;
        CloseButton.SetActive(true);
    }

    public void InformationButtonClicked()
    {
        GlobalFunctions.TweenWindow(null, InformationWindow, 0);
        _isInSubMenu = true;
        CloseButton.SetActive(true);
    }

    public void SetupButtonClicked()
    {
        GlobalFunctions.TweenWindow(null, SetupWindow, 0);
        _isInSubMenu = true;
        CloseButton.SetActive(true);
    }


    /// <summary>
    /// Re-runs the local key check unless the licence is already Valid. On web and mobile this
    /// handler only leaves a sub-window. On desktop, with a Valid or ValidButNotChecked licence or
    /// from the top-level menu, it leaves the sub-window or quits. With any other status while
    /// inside a sub-window, it quits.
    /// </summary>
    public void BackButtonClicked()
    {
        if (_licenceStatus != LicenceState.Valid)
        {
            CheckLicenceKey();
        }

        if (Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }
            GlobalFunctions.PlayClickSound(audioSource);
            if (_isInSubMenu == true)
            {
                _isInSubMenu = false;
                CloseButton.SetActive(false);
                GlobalFunctions.TweenWindow(null, MainMenu, 1);
            }
        }
        else
        {
            // Example: the status is Invalid and the key panel is open. _isInSubMenu is true and
            // the status does not qualify, so the condition is false and the program quits instead
            // of showing the menu.
            if (_licenceStatus == LicenceState.Valid || _licenceStatus == LicenceState.ValidButNotChecked || !_isInSubMenu)
            {
                if (audioSource.isPlaying)
                {
                    audioSource.Stop();
                }
                GlobalFunctions.PlayClickSound(audioSource);
                if (_isInSubMenu == true)
                {
                    _isInSubMenu = false;
                    GlobalFunctions.TweenWindow(null, MainMenu, 1);
                }
                else
                {
                    CloseProgram();
                }
            }
            else
            {
                CloseProgram();
            }
        }

    }

    public void CloseProgram()
    {
        Application.Quit();
    }

    /// <summary>
    /// The local check runs first so the status is current before the next two decisions. Any
    /// status other than Valid or ValidButNotChecked opens the key panel. The server request is
    /// sent only when online with a locally valid key. When offline, the status stays
    /// ValidButNotChecked, so no update check is ever triggered.
    /// </summary>
    public void CheckLicence()
    {
        if (_licenceStatus != LicenceState.Valid)
        {
            CheckLicenceKey();
        }

        if (_licenceStatus != LicenceState.Valid && _licenceStatus != LicenceState.ValidButNotChecked)
        {
            MenuButtonClicked(LicenceKeyPanel);
        }

        if (_isOnline && _licenceStatus == LicenceState.ValidButNotChecked)
        {
            // The stored key is appended to the request path, and "POST" is passed as the second
            // argument.
            StartCoroutine(CheckLicenceWWW(GlobalFunctions.PrepareWWW("licence/checklicence/" + PlayerPrefs.GetString(PrefNames.LicenceKey, ""), "POST")));
        }
    }

    /// <summary>
    /// A reply of "OK" promotes the status to Valid, which lets Update start the update check. Any
    /// other non-empty reply shows the error box, marks the label red, opens the key panel and sets
    /// Invalid. A failed or empty request leaves the status unchanged.
    /// </summary>
    private IEnumerator CheckLicenceWWW(WWW w1)
    {
        yield return w1;
        if (string.IsNullOrEmpty(w1.error) && !string.IsNullOrEmpty(w1.text))
        {
            if (w1.text == "OK")
            {
                LicenceText.color = ProgramColors.greenColor;
                LicenceText.text = "Lizenziert";
                _licenceStatus = LicenceState.Valid;
            }
            else
            {
                ErrorMessageBox.GetComponent<ErrorMessageBoxScript>().ShowErrorMessage("Fehler", "Ihr Lizenzkey ist nicht gültig. Bitte wenden Sie sich an den Support unter der Telefonnummer: +49(0)000 000000 oder per Mail an: support@trainer.example", null);
                LicenceText.text = "UNGÜLTIG";
                LicenceText.color = ProgramColors.redColor;
                MenuButtonClicked(LicenceKeyPanel);
                _licenceStatus = LicenceState.Invalid;
            }
        }
    }

    /// <summary>
    /// Reads the key, the device hash and the two manual-activation values from PlayerPrefs.
    /// Success sets Valid or ValidButNotChecked and returns true. Every other path sets Invalid and
    /// returns false without changing the label.
    /// </summary>
    public bool CheckLicenceKey()
    {
        string licenceKey = PlayerPrefs.GetString(PrefNames.LicenceKey, "");
        string licenceHash = PlayerPrefs.GetString(PrefNames.LicenceHash, "");
        string activationHash = PlayerPrefs.GetString(PrefNames.ManualActivationHash, "");
        string activationKey = PlayerPrefs.GetString(PrefNames.ManualActivationKey, "");
        if (!string.IsNullOrEmpty(licenceKey))
        {
            // The key must be 19 characters long. It is read as four 4-character groups at offsets
            // 0, 5, 10 and 15, and the characters at 4, 9 and 14 are never examined.
            if (licenceKey.Length == 19)
            {
                // The first group is hashed together with each of two secrets, and a key matching
                // either hash is accepted.
                string sha11 = GlobalFunctions.GetSHA1(licenceKey.Substring(0, 4) + GlobalFunctions.Secret1);
                string sha12 = GlobalFunctions.GetSHA1(licenceKey.Substring(0, 4) + GlobalFunctions.Secret2);
                // Each hash is cut to 12 characters and upper-cased so it can be compared with the
                // 12 characters made by joining groups two to four (3 × 4).
                if (sha11.Length > 12)
                {
                    sha11 = sha11.SubstringX(0, 12);
                }
                sha11 = sha11.ToUpper();
                if (sha12.Length > 12)
                {
                    sha12 = sha12.SubstringX(0, 12);
                }
                sha12 = sha12.ToUpper();
                if (sha11 == licenceKey.Substring(5, 4) + licenceKey.Substring(10, 4) + licenceKey.Substring(15, 4) | sha12 == licenceKey.Substring(5, 4) + licenceKey.Substring(10, 4) + licenceKey.Substring(15, 4))
                {
                    // When both manual-activation values are non-empty, the status becomes Valid
                    // with no device or server check.
                    if (activationHash != "" && activationKey != "")
                    {
                        LicenceText.text = "Lizenziert";
                        LicenceText.color = ProgramColors.greenColor;
                        _licenceStatus = LicenceState.Valid;
                        return true;
                    }
                    // Otherwise the key is tied to the device. The code takes an MD5 of the key, "
                    // - " and the first 17 characters of the device identifier, and compares its
                    // first 17 characters with the stored hash. A match gives ValidButNotChecked,
                    // which leaves server confirmation to CheckLicence.
                    if (GlobalFunctions.GetMd5Hash(licenceKey + " - " + SystemInfo.deviceUniqueIdentifier.SubstringX(0, 17)).SubstringX(0, 17) == licenceHash)
                    {
                        LicenceText.text = "Lizenziert - Prüfe";
                        LicenceText.color = ProgramColors.yellowColor;
                        _licenceStatus = LicenceState.ValidButNotChecked;
                        return true;
                    }
                }
            }
        }
        _licenceStatus = LicenceState.Invalid;
        return false;
    }
}
