using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Yes/no dialog. Callers add their listeners after opening it.
/// </summary>
public class QuestionBoxScript : MonoBehaviour
{

    public Text Question;

    public UnityEvent YesButtonClickedEvent = new UnityEvent();

    public UnityEvent NoButtonClickedEvent = new UnityEvent();

    // -1 (no Button pressed) / 1 (yes Button pressed) / 0 (no Button pressed)
    private int _boxResult = -1;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Call SetText before! To only activate the box call SetText("")!
    /// </summary>
    public void SetActive()
    {
        // Listeners are cleared on every opening so handlers from an earlier question never fire
        // again. For that reason a handler must be added after SetText.
        YesButtonClickedEvent.RemoveAllListeners();
        NoButtonClickedEvent.RemoveAllListeners();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Set text and activate the box
    /// </summary>
    /// <param name="message"></param>
    public void SetText(string message)
    {
        Question.text = message;
        SetActive();

    }

    public void CancelButtonPressed()
    {
        // Cancel closes the box without raising either event.
        _boxResult = -1;
        gameObject.SetActive(false);
    }

    public void YesButtonClicked()
    {
        _boxResult = 1;
        if (YesButtonClickedEvent != null)
            YesButtonClickedEvent.Invoke();
        gameObject.SetActive(false);
    }

    public void NoButtonClicked()
    {
        _boxResult = 0;
        if (NoButtonClickedEvent != null)
            NoButtonClickedEvent.Invoke();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Read the boxResult after closing
    /// </summary>
    public int GetResult => _boxResult;
}
