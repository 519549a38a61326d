using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One missing word of the NOTAM translation: the learner picks it from Dropdown.
/// </summary>
public class DropDownButton : MonoBehaviour
{
    public Dropdown Dropdown;
    public Image ResultImage;
    public string correctAnswer;

    private string[] _answers;

    /// <summary>
    /// Fills the drop-down; the first option stays empty, so value 0 means nothing is picked yet.
    /// </summary>
    public string[] answers
    {
        get { return _answers; }
        set
        {
            _answers = value;
            var options = new List<string> { "" };
            if (value != null)
            {
                options.AddRange(value);
            }
            Dropdown.ClearOptions();
            Dropdown.AddOptions(options);
            Dropdown.value = 0;
        }
    }

    /// <summary>
    /// The learner's pick, empty when none.
    /// </summary>
    public string GetAnswer()
    {
        return Dropdown.value > 0 ? Dropdown.options[Dropdown.value].text : "";
    }

    public string GetCorrectAnswer()
    {
        return correctAnswer;
    }

    /// <summary>
    /// No pick counts as wrong; showResult colours ResultImage green or red.
    /// </summary>
    public bool CheckAnswer(bool showResult)
    {
        var richtig = GetAnswer() != "" && GetAnswer() == correctAnswer;
        if (showResult)
        {
            ResultImage.color = richtig ? ProgramColors.correctColor : ProgramColors.wrongColor;
        }
        return richtig;
    }
}
