using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an exam's ATIS message with, per missing value, the typed value and the right one.
/// </summary>
public class AtisDescriptionScript : MonoBehaviour
{
    public Text ErklaerungsText;
    /// <summary>
    /// The typed values, green when right and red when not.
    /// </summary>
    public Text[] EingabeText;
    public Text[] RichtigeAntwortText;

    private GameObject _backScreen;

    public void SetData(AtisClass data, AtisPruefungAnswersClass answers, GameObject backScreen)
    {
        _backScreen = backScreen;
        ErklaerungsText.text = data.text;
        for (var i = 0; i < 4; i++)
        {
            var eingabe = answers.werte[i];
            EingabeText[i].text = "[" + (i + 1) + "] " + (string.IsNullOrEmpty(eingabe) ? "Keine Eingabe" : eingabe);
            EingabeText[i].color = data.IstRichtig(i, eingabe) ? ProgramColors.correctColor : ProgramColors.wrongColor;
            RichtigeAntwortText[i].text = "[" + (i + 1) + "] " + data.werte[i];
        }
    }

    public void BackButtonPressed()
    {
        GlobalFunctions.TweenWindow(null, _backScreen, 1);
    }
}
