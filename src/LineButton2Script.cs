/*
 * A list row for an atispruefungdetails entry that also keeps references to the description window
 * and the screen to return to. When pressed, it loads the entry's pruefung and answers into
 * AtisDescriptionScript and tweens the description window in.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineButton2Script : MonoBehaviour
{
    public Text Line1;
    public Text Line2;

    public Button Button;

    private GameObject _descriptionWindow;
    private atispruefungdetails _data;
    private GameObject _backScreen;

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	    
	}

    /// <summary>
    /// The references start out null, so this must be called before ButtonPressed.
    /// </summary>
    public void SetContent(string line1, string line2, Color32 Line1Color, Color32 Line2Color, FontStyle line1Style, FontStyle line2Style, atispruefungdetails data, GameObject descriptionWindow, GameObject backScreen)
    {
        Line1.text = line1;
        Line2.text = line2;
        Line1.color = Line1Color;
        Line2.color = Line2Color;
        Line2.fontStyle = line2Style;
        Line1.fontStyle = line1Style;

        _descriptionWindow = descriptionWindow;
        _backScreen = backScreen;
        _data = data;
    }

    public void ButtonPressed()
    {
        _descriptionWindow.GetComponent<AtisDescriptionScript>().SetData(_data.pruefung, _data.answers, _backScreen);
        GlobalFunctions.TweenWindow(null, _descriptionWindow);
    }
}
