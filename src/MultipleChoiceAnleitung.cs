/*
 * Instruction screen shown before a multiple choice run. Each time it is enabled it writes the
 * instructions and plays the intro audio for three or four answers. Its start button then hands
 * either a practice exercise or an exam to the MultipleChoiceScript window. The data and
 * pruefungData setters exclude each other, so whichever was assigned last decides the text and the
 * start method called.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultipleChoiceAnleitung : MonoBehaviour
{
    private MultipleChoicesClass _data;
    private PruefungClass _pruefung;
    public GameObject MultipleChoiceWindow;
    public AudioSource audioSource;
    public Text DescriptionText;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// The text depends on _pruefung, so data or pruefungData must be assigned before the window
    /// becomes active to show the matching instructions.
    /// </summary>
    private void OnEnable()
    {
        Debug.Log("OnEnable");
        SetDescriptionText();
        StartAudioDescription();
    }

    public MultipleChoicesClass data
    {
        set
        {
            _data = value;
            _pruefung = null;
        }
    }

    public PruefungClass pruefungData
    {
        set
        {
            _pruefung = value;
            _data = null;
        }
    }

    private void SetDescriptionText()
    {
        // An LBAMode of 1 means three answer options, and any other value means four.
        var lbaMode = PlayerPrefs.GetInt(PrefNames.LBAMode, PrefNames.LBAModeDefault);
        DescriptionText.text = "Sie hören einen Text aus dem Bereich der Luftfahrt. Das Ertönen eines akustischen Signals (PING) markiert den Beginn der Frage.\n\nSie haben zunächst 15 Sekunden Zeit um die 4 Antwortmöglichkeiten zu lesen. Dann hören Sie den Text und haben weitere 10 Sekunden Zeit um die richtige Antwort anzuklicken.\n\nSchliesslich hören Sie den Text ein zweites Mal und haben nochmals 10 Sekunden Zeit um Ihre Antwort zu überprüfen.\n\n";
        if (lbaMode == 1)
        {
            DescriptionText.text = "Sie hören einen Text aus dem Bereich der Luftfahrt. Das Ertönen eines akustischen Signals (PING) markiert den Beginn der Frage.\n\nSie haben zunächst 15 Sekunden Zeit um die 3 Antwortmöglichkeiten zu lesen. Dann hören Sie den Text und haben weitere 10 Sekunden Zeit um die richtige Antwort anzuklicken.\n\nSchliesslich hören Sie den Text ein zweites Mal und haben nochmals 10 Sekunden Zeit um Ihre Antwort zu überprüfen.\n\n";
        }

        // The sentence about seeing and explaining the result is added only for practice runs, not
        // for exams.
        if (_pruefung == null)
        {
            DescriptionText.text += "Nach Beenden der Aufgabe wird Ihnen das Ergebnis angezeigt. Sie haben dann die Möglichkeit, sich dieses erläutern zu lassen.";
        }
    }

    private void StartAudioDescription()
    {
        var lbaMode = PlayerPrefs.GetInt(PrefNames.LBAMode, PrefNames.LBAModeDefault);

        // Loads "intro1_3" or "intro1_4". If the clip or the audio source is missing, the screen
        // stays silent.
        var loadedObject = Resources.Load("intro1_" + (lbaMode == 1 ? "3" : "4")) as AudioClip;
        if (loadedObject != null && audioSource != null)
        {
            audioSource.clip = loadedObject;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Always stops the intro audio. If neither data nor pruefungData was set, nothing else
    /// happens. Only practice runs receive the LBA mode.
    /// </summary>
    public void StartButtonPressed()
    {
        var lbaMode = PlayerPrefs.GetInt(PrefNames.LBAMode, PrefNames.LBAModeDefault);
        audioSource.Stop();
        if (_data != null && MultipleChoiceWindow != null)
        {
            MultipleChoiceWindow.GetComponent<MultipleChoiceScript>().StartTest(_data, lbaMode);
            GlobalFunctions.TweenWindow(null, MultipleChoiceWindow, 0);
        }
        if (_pruefung != null && MultipleChoiceWindow != null)
        {
            MultipleChoiceWindow.GetComponent<MultipleChoiceScript>().StartPruefung(_pruefung);
            GlobalFunctions.TweenWindow(null, MultipleChoiceWindow, 0);
        }
    }
}
