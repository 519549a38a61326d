/*
 * Drives a registration window where the user enters an email and a licence key split over four
 * four-character fields, and shows a correct or wrong icon for each. The register button is
 * enabled only when both icons are visible and show CorrectIcon, so every validation step must
 * update its icon before CheckSendButton runs. Online, pressing register posts the data to the
 * activation endpoint and stores the returned hash on success. Offline, the error box opens manual
 * activation, where six two-character groups must match an MD5 prefix built from the key and the
 * device identifier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.Events;

public class LicenceKeyWindowScript : MonoBehaviour
{
    /// <summary>
    /// Everywhere the key is rebuilt, the four groups are joined in the order Lic1 to Lic4 with
    /// hyphens, as "XXXX-XXXX-XXXX-XXXX".
    /// </summary>
    public InputField EMailAddress,Lic1, Lic2, Lic3, Lic4;

    /// <summary>
    /// These icons also hold the validation state: a check counts as passed only when its icon is
    /// enabled and showing CorrectIcon.
    /// </summary>
    public Image CorrectWrongIconEMail;
    public Image CorrectWrongIconLicenceKey;

    public Sprite CorrectIcon;
    public Sprite WrongIcon;

    /// <summary>
    /// Update reads the focused object from here so that Tab can cycle through the five fields.
    /// </summary>
    public UnityEngine.EventSystems.EventSystem eventSystem;

    public Button RegisterButton;
    public GameObject ErrorMessageBox;
    public GameObject LoadingWindow;
    public MainMenuScript mainMenuScript;

    public GameObject ManualActivationFrame;
    /// <summary>
    /// The manual activation code is entered as six two-character groups and compared in
    /// hyphen-joined form.
    /// </summary>
    public InputField Man1, Man2, Man3, Man4, Man5, Man6;
    public Image CorrectWrongIconManualActivation;

    /// <summary>
    /// Displays the upper-cased last twelve characters of the device identifier, which is the same
    /// suffix that goes into the manual activation hash.
    /// </summary>
    public Text HardwareKey;

	// Use this for initialization
	void Start () {        
    }
	
	// Update is called once per frame
	void Update () {

        // Tab cycles focus from Email through Lic1, Lic2, Lic3 and Lic4, then back to Email; focus
        // on any other field is left where it is.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (eventSystem.currentSelectedGameObject == EMailAddress.gameObject)
                Lic1.Select();
            else if (eventSystem.currentSelectedGameObject == Lic1.gameObject)
                Lic2.Select();
            else if (eventSystem.currentSelectedGameObject == Lic2.gameObject)
                Lic3.Select();
            else if (eventSystem.currentSelectedGameObject == Lic3.gameObject)
                Lic4.Select();
            else if (eventSystem.currentSelectedGameObject == Lic4.gameObject)
                EMailAddress.Select();
        }

        // While all four groups are empty, the clipboard is checked every frame, so a copied key
        // is taken as soon as it is available; this stops once any group has text.
        if (string.IsNullOrEmpty(Lic1.text) && string.IsNullOrEmpty(Lic2.text) && string.IsNullOrEmpty(Lic3.text) && string.IsNullOrEmpty(Lic4.text))
        {
            var text1 = GlobalFunctions.Clipboard;

            // Only the exact shape "AAAA-BBBB-CCCC-DDDD" is accepted: 19 characters with hyphens
            // at indices 4, 9 and 14.
            if (text1.Length == 19 &&
                text1[4] == '-' &&
                text1[9] == '-' &&
                text1[14] == '-')
            {
                Debug.Log("Fill Licencekey automatically");

                // The substrings skip the hyphens by taking indices 0–3, 5–8, 10–13 and 15–18.
                Lic1.text = text1.Substring(0, 4);
                Lic2.text = text1.Substring(5, 4);
                Lic3.text = text1.Substring(10, 4);
                Lic4.text = text1.Substring(15, 4);

                // Revalidating here updates the icons and the button for the pasted key before
                // focus returns to the email field.
                CheckInputFields();
                CheckSendButton();
                EMailAddress.Select();
            }
        }

	}

    private void OnEnable()
    {
        // Restores the values saved by an earlier activation, whether online or manual, so a
        // reopened window shows them already checked.
        EMailAddress.text = PlayerPrefs.GetString(PrefNames.Email, "");

        var lic = PlayerPrefs.GetString(PrefNames.LicenceKey, "");
        // A stored key is split back into groups only when it has the full hyphenated length of
        // 19; otherwise the fields keep their current text.
        if (lic.Length == 19)
        {
            Lic1.text = lic.Substring(0, 4);
            Lic2.text = lic.Substring(5, 4);
            Lic3.text = lic.Substring(10, 4);
            Lic4.text = lic.Substring(15, 4);
        }
        CheckInputFields();
        // An argument of -1 matches none of the auto-advance indices, so this call revalidates
        // without moving focus.
        LicenceKeyChanged(-1);
        EMailAddress.Select();
        CheckSendButton();

        // The manual frame always starts hidden and is shown only through the offline error box
        // callback.
        ManualActivationFrame.SetActive(false);
        CorrectWrongIconManualActivation.enabled = false;
    }

    private void CheckInputFields()
    {
        // Both icons are hidden first, so an empty email leaves its check failed and the button
        // disabled.
        CorrectWrongIconEMail.enabled = false;
        CorrectWrongIconLicenceKey.enabled = false;

        if (EMailAddress.text != "")
        {
            CorrectWrongIconEMail.sprite = GlobalFunctions.IsValidEmailAddress(EMailAddress.text) ? CorrectIcon : WrongIcon;
            CorrectWrongIconEMail.enabled = true;
        }

        // The value 5 is outside the auto-advance range 0–2, so revalidating here never moves
        // focus away from the field being typed in.
        LicenceKeyChanged(5);
        CheckSendButton();
    }

    /// <summary>
    /// Called when a key group changes, with nr as the index of the edited group (0–3). It
    /// upper-cases all the groups, then either validates the complete key or advances focus.
    /// </summary>
    public void LicenceKeyChanged(int nr)
    {
        CorrectWrongIconLicenceKey.enabled = false;

        // Upper-casing makes entry case-insensitive, matching the upper-cased hashes compared
        // below.
        Lic1.text = Lic1.text.ToUpper();
        Lic2.text = Lic2.text.ToUpper();
        Lic3.text = Lic3.text.ToUpper();
        Lic4.text = Lic4.text.ToUpper();

        // Because of Trim, a group padded with whitespace does not count as complete.
        if (Lic1.text.Trim().Length == 4 && Lic2.text.Trim().Length == 4 && Lic3.text.Trim().Length == 4 && Lic4.text.Trim().Length == 4)
        {
            // The first group is the seed: it is hashed with each of two secrets, and a match on
            // either one validates the key.
            string s = GlobalFunctions.GetSHA1(Lic1.text + GlobalFunctions.Secret1);
            string s2 = GlobalFunctions.GetSHA1(Lic1.text + GlobalFunctions.Secret2);

            // Only the first 12 characters are kept, which is exactly the length of groups 2–4
            // joined together (3 × 4).
            if (s.Length > 12)
            {
                s = s.SubstringX(0, 12);
            }
            s = s.ToUpper();

            if (s2.Length > 12)
            {
                s2 = s2.SubstringX(0, 12);
            }
            s2 = s2.ToUpper();

            // Groups 2–4 are joined without hyphens, so for the key "ABCD-1234-5678-9ABC" the hash
            // prefix must equal "123456789ABC".
            var f = ((s == Lic2.text + Lic3.text + Lic4.text) || (s2 == Lic2.text + Lic3.text + Lic4.text));

            CorrectWrongIconLicenceKey.sprite = f ? CorrectIcon : WrongIcon;
            CorrectWrongIconLicenceKey.enabled = true;
        }
        else
        {
            // Focus advances only from the group that was edited, and only once it holds exactly
            // four characters; group 4 has no next field.
            if (nr == 0 && Lic1.text.Length == 4)
                Lic2.Select();
            if (nr == 1 && Lic2.text.Length == 4)
                Lic3.Select();
            if (nr == 2 && Lic3.text.Length == 4)
                Lic4.Select();
        }

        CheckSendButton();
    }

    /// <summary>
    /// Works like LicenceKeyChanged, but for the six manual groups (nr 0–5).
    /// </summary>
    public void ManualKeyChanged(int nr)
    {
        CorrectWrongIconManualActivation.enabled = false;

        Man1.text = Man1.text.ToUpper();
        Man2.text = Man2.text.ToUpper();
        Man3.text = Man3.text.ToUpper();
        Man4.text = Man4.text.ToUpper();
        Man5.text = Man5.text.ToUpper();
        Man6.text = Man6.text.ToUpper();

        if (Man1.text.Trim().Length == 2 && 
            Man2.text.Trim().Length == 2 && 
            Man3.text.Trim().Length == 2 && 
            Man4.text.Trim().Length == 2 && 
            Man5.text.Trim().Length == 2 && 
            Man6.text.Trim().Length == 2)
        {
            // The manual code is tied to both this hyphenated key and the device suffix.
            var alllicencekey = Lic1.text + "-" + Lic2.text + "-" + Lic3.text + "-" + Lic4.text;

            // The hash input is the key, then " - ", then the upper-cased last 12 characters of
            // the device identifier. The 17-character prefix taken from the hash has the same
            // length as six two-character groups joined by five hyphens, which is the shape of w.
            var a = alllicencekey + " - " + SystemInfo.deviceUniqueIdentifier.Substring(SystemInfo.deviceUniqueIdentifier.Length - 12).ToUpper();
            var md5hash = GlobalFunctions.GetMd5Hash(a).Substring(0, 17); // INKL. PINDEVICE 

            var w = Man1.text + "-" + Man2.text + "-" + Man3.text + "-" + Man4.text + "-" + Man5.text + "-" + Man6.text;
            var f = (md5hash == w);

            CorrectWrongIconManualActivation.sprite = f ? CorrectIcon : WrongIcon;
            CorrectWrongIconManualActivation.enabled = true;

            // These values are saved as soon as all six groups are complete; the match result only
            // sets the icon and, through CheckSendButton2, the button.
            PlayerPrefs.SetString(PrefNames.ManualActivationHash, md5hash);
            PlayerPrefs.SetString(PrefNames.ManualActivationKey, Man1.text + "-" + Man2.text + "-" + Man3.text + "-" + Man4.text + "-" + Man5.text + "-" + Man6.text);

            PlayerPrefs.SetString(PrefNames.LicenceKey, alllicencekey);
            PlayerPrefs.SetString(PrefNames.Email, EMailAddress.text);
        }
        else
        {
            // Focus advances up to Man6; a completed Man6 has no next field.
            if (nr == 0 && Man1.text.Length == 2)
                Man2.Select();
            if (nr == 1 && Man2.text.Length == 2)
                Man3.Select();
            if (nr == 2 && Man3.text.Length == 2)
                Man4.Select();
            if (nr == 3 && Man4.text.Length == 2)
                Man5.Select();
            if (nr == 4 && Man5.text.Length == 2)
                Man6.Select();
        }

        // Manual mode uses its own check, which looks only at the manual activation icon.
        CheckSendButton2();
    }

    private void CheckSendButton()
    {
        // isActiveAndEnabled is true only when the component is enabled and its GameObject is
        // active in the hierarchy.
        RegisterButton.interactable = (CorrectWrongIconEMail.isActiveAndEnabled && CorrectWrongIconEMail.sprite == CorrectIcon &&
                                          CorrectWrongIconLicenceKey.isActiveAndEnabled && CorrectWrongIconLicenceKey.sprite == CorrectIcon);
    }

    private void CheckSendButton2()
    {
        RegisterButton.interactable = (CorrectWrongIconManualActivation.isActiveAndEnabled && CorrectWrongIconManualActivation.sprite == CorrectIcon);
    }

    public void InputFieldChanged()
    {
        CheckInputFields();
    }

    /// <summary>
    /// Online, this sends the activation request and shows the loading window. Offline, an open
    /// manual frame leads to the success message; otherwise an offline message appears whose
    /// callback opens manual activation.
    /// </summary>
    public void RegisterButtonPressed()
    {
        if (mainMenuScript.IsOnline)
        {
            var licencekey = Lic1.text + "-" + Lic2.text + "-" + Lic3.text + "-" + Lic4.text;

            // Hardwarekey sends the first 17 characters of the device identifier, while manual
            // activation uses the last 12.
            var a = new ActivateLicenceClass
            {
                Email = EMailAddress.text,
                Hardwarekey = SystemInfo.deviceUniqueIdentifier.SubstringX(0, 17),
                NewLicencekey = licencekey,
                OldLicencekey = "",
                Programversion = GlobalFunctions.GetVersion(false),
                OSversion = SystemInfo.operatingSystem
            };
            var jsonparam = JsonConvert.SerializeObject(a);

            LoadingWindow.SetActive(true);
            // The loading window stays visible until ActivateLicenceWWW hides it after the
            // response arrives.
            StartCoroutine(ActivateLicenceWWW(GlobalFunctions.PrepareWWW("licence/activate", jsonparam, "")));
        }
        else
        {

        // The manual activation values were already written to PlayerPrefs in ManualKeyChanged, so
        // this branch only shows the confirmation.
        if (ManualActivationFrame.activeSelf)
        {
            ErrorMessageBox.GetComponent<ErrorMessageBoxScript>()
                .ShowErrorMessage("Erfolgreich", "Ihr Lizenzkey wurde erfolgreich freigeschaltet.", CloseWindow);
        }
        else
            {
                ErrorMessageBox.GetComponent<ErrorMessageBoxScript>()
                .ShowErrorMessage("Fehler", "Sie sind nicht mit dem Internet verbunden. Der Lizenzkey kann deshalb nicht freigeschaltet werden. Bitte überprüfen Sie Ihre Internetverbindung oder wenden Sie sich an den Support unter der Telefonnummer: +49(0)0000/000000", ManualActivation);
            }
    }
}

    /// <summary>
    /// Passed as the callback of the offline message. It shows the manual frame and the hardware
    /// key the user needs, focuses the first group, and disables register until CheckSendButton2
    /// enables it.
    /// </summary>
    void ManualActivation()
    {
        ManualActivationFrame.SetActive(true);

        HardwareKey.text = "Hardware-Key: " + SystemInfo.deviceUniqueIdentifier.Substring(SystemInfo.deviceUniqueIdentifier.Length - 12).ToUpper();

        Man1.Select();
        RegisterButton.interactable = false;
    }

    /// <summary>
    /// Waits for the request, then hides the loading window. Any non-empty body without "ERROR"
    /// counts as success and is stored as the licence hash, together with the key and the email.
    /// </summary>
    IEnumerator ActivateLicenceWWW(WWW w1)
    {
        yield return w1;
        Debug.Log("Send Licence Activation complete");

        LoadingWindow.SetActive(false);

        // On a network error or an empty body no message is shown, and the window stays open.
        if (string.IsNullOrEmpty(w1.error) && !string.IsNullOrEmpty(w1.text))
        {
            if (!w1.text.Contains("ERROR"))
            {
                var licencekey = Lic1.text + "-" + Lic2.text + "-" + Lic3.text + "-" + Lic4.text;

                PlayerPrefs.SetString(PrefNames.LicenceKey, licencekey);
                PlayerPrefs.SetString(PrefNames.LicenceHash, w1.text);
                PlayerPrefs.SetString(PrefNames.Email, EMailAddress.text);

                ErrorMessageBox.GetComponent<ErrorMessageBoxScript>().ShowErrorMessage("Erfolgreich", "Ihr Lizenzkey wurde erfolgreich freigeschaltet.", CloseWindow);
            }
            else
            {
                // The error type is read from the first 8 characters. "ERROR 01" gets the
                // invalid-key message and "ERROR 02" gets the used-too-often message; anything
                // else, including shorter bodies, gets the generic failure message.
                if (w1.text.Length >= 8)
                {
                    if (w1.text.SubstringX(0, 8) == "ERROR 01")
                    {
                        ErrorMessageBox.GetComponent<ErrorMessageBoxScript>().ShowErrorMessage("Fehler", "Dieser Lizenzkey ist nicht gültig. Bitte wenden Sie sich an den Support unter der Telefonnummer: +49(0)0000 000000 oder per Mail an: support@vendor.example", CloseWindow);
                    }
                    else
                    if (w1.text.SubstringX(0, 8) == "ERROR 02")
                    {
                        ErrorMessageBox.GetComponent<ErrorMessageBoxScript>().ShowErrorMessage("Fehler", "Dieser Lizenzkey ist gültig, wurde aber bereits zu oft verwendet. Bitte wenden Sie sich an den Support unter der Telefonnummer: +49(0)0000 000000 oder per Mail an: support@vendor.example", CloseWindow);
                    }
                    else
                    {
                        ErrorMessageBox.GetComponent<ErrorMessageBoxScript>().ShowErrorMessage("Fehler", "Der Lizenzkey konnte nicht freigeschaltet werden. Bitte überprüfen Sie Ihre Internetverbindung oder wenden Sie sich an den Support unter der Telefonnummer: +49(0)0000 000000 oder per Mail an: support@vendor.example", CloseWindow);
                    }
                }
                else
                {
                    ErrorMessageBox.GetComponent<ErrorMessageBoxScript>().ShowErrorMessage("Fehler", "Der Lizenzkey konnte nicht freigeschaltet werden. Bitte überprüfen Sie Ihre Internetverbindung oder wenden Sie sich an den Support unter der Telefonnummer: +49(0)0000 000000 oder per Mail an: support@vendor.example", CloseWindow);
                }
            }
        }
    }

    /// <summary>
    /// Shared callback for the message boxes; it leaves the window through the main menu's back
    /// action.
    /// </summary>
    public void CloseWindow()
    {
        mainMenuScript.BackButtonClicked();
    }
}
