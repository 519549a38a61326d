/*
 * Update prompt: Setdata shows the message, yes opens the update link and closes the program, and
 * no only hides the box.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateMessageBoxScript : MonoBehaviour
{

    public Text UpdateMessage;
    private ProgramUpdateResultClass _purc;

    public MainMenuScript mainMenuScript;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Setdata(ProgramUpdateResultClass purc)
    {
        _purc = purc;
        UpdateMessage.text = purc.UpdateMessage;
        gameObject.SetActive(true);
    }

    public void NoButtonPressed()
    {
        gameObject.SetActive(false);
    }

    public void YesButtonPressed()
    {
        // _purc is set only by Setdata, which has to run before this button is used.
        Application.OpenURL(_purc.UpdateLink);
        gameObject.SetActive(false);
        mainMenuScript.CloseProgram();
    }
}
