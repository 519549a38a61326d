/*
 * A list row for a multiple-choice entry that remembers its data, the description window, the
 * return screen and the LBA mode flag. When pressed, it opens the description with the answers
 * translated through the entry's ox table.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineButtonScript : MonoBehaviour
{
    public Text Line1;
    public Text Line2;

    public Button Button;

    private GameObject _descriptionWindow;
    private mcpruefungdetails _data;
    private GameObject _backScreen;
    private bool _LBAMode;

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void SetContent(string line1, string line2, Color32 Line1Color, Color32 Line2Color, FontStyle line1Style, FontStyle line2Style, mcpruefungdetails data, GameObject descriptionWindow, GameObject backScreen, bool LBAMode)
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
        _LBAMode = LBAMode;
    }

    /// <summary>
    /// Both positions are looked up through ox before being passed on. For example, with ox = [2,
    /// 0, 1] and correctRandomPosition = 1, correctAnswer becomes 0.
    /// </summary>
    public void ButtonPressed()
    {
        var correctAnswer = _data.ox[_data.correctRandomPosition];
        var selectedAnswer = _data.selectedAnswer;
        // A value of -1 means no answer was selected; it is passed on as it is, because it is not
        // a valid index into ox.
        if (selectedAnswer != -1) selectedAnswer = _data.ox[_data.selectedAnswer];
        _descriptionWindow.GetComponent<MultipleChoiceDescriptionScript>().SetData(_data.pruefung, selectedAnswer, correctAnswer, _backScreen, _LBAMode);
        GlobalFunctions.TweenWindow(null, _descriptionWindow);
    }
}
