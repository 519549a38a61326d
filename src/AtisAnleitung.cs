/*
 * Stores either an AtisClass or a PruefungClass through write-only properties. When the start
 * button is pressed, it stops the audio and passes whichever one is set to the AtisScript on
 * AtisWindow, then tweens that window in.
 */
using UnityEngine;

public class AtisAnleitung : MonoBehaviour
{

    AtisClass _data;
    PruefungClass _pruefung;

    public GameObject AtisWindow;
    public AudioSource audioSource;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public AtisClass data
    {
        set
        {
            _data = value;
            // Clearing the other field keeps only one mode pending, so StartButtonPressed starts a
            // single run.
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


    public void StartButtonPressed()
    {
        audioSource.Stop();

        // Audio stops even when nothing is set or the window is missing.
        if (_data != null && AtisWindow != null)
        {
            AtisWindow.GetComponent<AtisScript>().StartTest(_data);
            GlobalFunctions.TweenWindow(null, AtisWindow, 0);
        }

        // Each setter clears the other field, so at most one of these two branches runs.
        if (_pruefung != null && AtisWindow != null)
        {
            AtisWindow.GetComponent<AtisScript>().StartPruefung(_pruefung);
            GlobalFunctions.TweenWindow(null, AtisWindow, 0);
        }
    }

}
