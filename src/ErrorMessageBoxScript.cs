/*
 * Shows a modal message box: ShowErrorMessage sets the header and body texts, swaps in the
 * caller's OK listener and activates the box. OKButtonPressed hides the box and then raises
 * OnOkButtonPressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorMessageBoxScript : MonoBehaviour
{

    public Text ErrorMessage;
    public Text HeaderText;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowErrorMessage(string header, string message, UnityEngine.Events.UnityAction listener = null)
    {
        // Listeners added by earlier messages are cleared first so they don't fire again. With a
        // null listener, OK only hides the box.
        OnOkButtonPressed.RemoveAllListeners();
        if (listener != null)
            OnOkButtonPressed.AddListener(listener);
        ErrorMessage.text = message;
        HeaderText.text = header;
        this.gameObject.SetActive(true);
    }

    public UnityEngine.Events.UnityEvent OnOkButtonPressed;

    public void OKButtonPressed()
    {
        // The box is hidden before the event runs, so a listener may reopen it with a new message.
        this.gameObject.SetActive(false);
        if (OnOkButtonPressed != null)
            OnOkButtonPressed.Invoke();
    }

}
