using UnityEngine;
using UnityEngine.UI;

public class ResultDropDownButtonScript : MonoBehaviour
{

    public Text DisplayText;
    public Image ResultImage;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CheckAnswer(string answer, string correct)
    {
        DisplayText.text = answer;

        // Exact, case-sensitive comparison of the chosen and correct text.
        ResultImage.color = (correct == answer) ? ProgramColors.correctColor : ProgramColors.wrongColor;

    }
}
