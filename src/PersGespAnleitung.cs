/*
 * Holds either a practice item or an exam record. On start it stops the audio, passes the held
 * item to the PersGespScript on PersGespWindow, and shows that window.
 */
using UnityEngine;

public class PersGespAnleitung : MonoBehaviour
{
    private PersGespClass _data;
    private PruefungClass _pruefung;
    public GameObject PersGespWindow;
    public AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Each setter clears the other field, so only one branch in StartButtonPressed runs; with
    /// neither set, start only stops the audio.
    /// </summary>
    public PersGespClass data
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

    public void StartButtonPressed()
    {
        audioSource.Stop();
        if (_data != null && PersGespWindow != null)
        {
            PersGespWindow.GetComponent<PersGespScript>().StartTest(_data);
            GlobalFunctions.TweenWindow(null, PersGespWindow);
        }

        if (_pruefung != null && PersGespWindow != null)
        {
            PersGespWindow.GetComponent<PersGespScript>().StartPruefung(_pruefung);
            GlobalFunctions.TweenWindow(null, PersGespWindow);
        }
    }
}
