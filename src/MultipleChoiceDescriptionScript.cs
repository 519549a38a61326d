/*
 * Explanation screen for one answered question: it shows the original English text, the chosen
 * answer and the correct answer, and goes back to the screen it was opened from.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultipleChoiceDescriptionScript : MonoBehaviour
{
    public Text ErklaerungsText;
    public Text ErklaerungsText2;
    public Text RichtigeAntwortText;

    private GameObject _backScreen;
    // Use this for initialization

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void SetData(MultipleChoicesClass data, int selectedOption, int correctAnswer, GameObject backScreen, bool LBAMode)
    {
        _backScreen = backScreen;
        ErklaerungsText.text = data.originaltext_en;
        // A selectedOption of -1 means no answer was clicked and shows a fixed message. Otherwise
        // LBAMode selects the English answer array instead of the German one.
        ErklaerungsText2.text = selectedOption == -1 ? "Sie haben keine Antwort angeklickt" : LBAMode ? data.answer_en[selectedOption] : data.answer[selectedOption];
        RichtigeAntwortText.text = LBAMode ? data.answer_en[correctAnswer] : data.answer[correctAnswer];
    }

    /// <summary>
    /// Returns to the screen passed to SetData, using direction 1.
    /// </summary>
    public void BackButtonPressed()
    {
        GlobalFunctions.TweenWindow(null, _backScreen, 1);
    }
}
