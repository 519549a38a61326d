/*
 * Runs a spoken-question exercise on a picture as a queue of actions that Update, a one-second
 * timer and the Next button consume from the front. StartTest, or StartPruefung in exam mode,
 * fills the queue from question records loaded once from an XML resource. NextAktion executes and
 * removes the head action, while audio playback and 60-second waits block the queue through
 * _playing and _waitFor until they end. The final Solve action marks the run finished and leaves
 * through NextButtonPressed, either to the options window or, in exam mode, back to the exam start
 * screen.
 */
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PersGespScript : MonoBehaviour
{
    /// <summary>
    /// Pending actions, always executed from index 0; cleared by ResetData and refilled by
    /// StartTest.
    /// </summary>
    private List<AktionenClass> aktionen = new List<AktionenClass>();

    /// <summary>
    /// All question records from the resource; an empty list means they are not loaded yet, so
    /// StartTest loads them.
    /// </summary>
    private List<PersGespDetailsClass> _persGespDetails = new List<PersGespDetailsClass>();

    public Button NextButton;

    public AudioSource audioSource;
    public GameObject progress;
    public GameObject PersGespOptionsWindow;
    public GameObject PruefungStartScreen;
    public Text Text1;
    public Text DescriptionText;
    public Image PersGespPicture;


    /// <summary>
    /// Only a Play action with a found clip sets 1; Update moves it to 2 once audio is seen playing
    /// and back to 0 when it stops, so the queue waits for the whole clip.
    /// </summary>
    private int
        _playing; //0 -> not playing, 1->waiting for sound to start, 2->sound is playing, wait for end of sound

    /// <summary>
    /// While above zero, Update does not advance the queue; CountDownTimer lowers it by one per
    /// tick.
    /// </summary>
    private float _waitFor; //wait for x Seconds

    private float _maxWaitFor; //for progressbar

    private bool _finished; //Set to true when solve command is triggered

    private PersGespClass _data;
    private bool _pruefungsmode;
    private PruefungClass _pruefungClass;


    // Use this for initialization
    void Start()
    {
        // Ticks once per second from the start, so a Wait of 60 lasts about 60 seconds whatever
        // the frame rate.
        InvokeRepeating("CountDownTimer", 0f, 1f);
    }
	
    // Update is called once per frame
    void Update()
    {
        // Requiring isPlaying to be seen first means the end-of-clip check below only fires after
        // the clip was actually observed playing.
        if (_playing == 1 && audioSource != null && audioSource.isPlaying)
        {
            _playing = 2;
        }

        if (_playing == 2 && audioSource != null && !audioSource.isPlaying)
        {
            _playing = 0;
            NextAktion();
        }

        // When nothing blocks, one action runs per frame, so text actions follow each other until
        // a Play or Wait blocks again.
        if (_waitFor == 0f && _playing == 0)
        {
            if (aktionen.Any())
            {
                NextAktion();
            }
        }
    }

    private void CountDownTimer()
    {
        if (_waitFor > 0f)
        {
            // The bar shows the remaining share before decrementing: with 60 the ticks show 60/60,
            // 59/60 and so on down to 1/60, then the count reaches 0.
            progress.GetComponent<Image>().fillAmount = 1f / _maxWaitFor * _waitFor;
            _waitFor -= 1;
            // Reaching zero hides the bar and advances at once instead of waiting for Update.
            if (_waitFor == 0f)
            {
                progress.SetActive(false);
                NextAktion();
            }
        }
    }

    private void LoadPictureDetails()
    {
        var xmlResource = Resources.Load("picture_questions") as TextAsset;
        // With the asset missing the list stays empty, so the load is tried again on the next
        // StartTest.
        if (xmlResource == null)
        {
            return;
        }
        var xmlDocument = XDocument.Parse(xmlResource.GetTextWithoutBOM());
        // Every RECORD needs each listed child: a missing one makes .Value throw, and non-numeric
        // text in an id or order field makes Convert.ToInt32 throw.
        _persGespDetails = (from item in xmlDocument.Element("RECORDS").Elements("RECORD")
            select
            new PersGespDetailsClass
            {
                id = Convert.ToInt32(item.Element("picture_questions_id").Value),
                picture_id = Convert.ToInt32(item.Element("picture_id").Value),
                audiofile = item.Element("audiofile").Value,
                orderid = Convert.ToInt32(item.Element("orderid").Value),
                question_english = item.Element("question_english").Value,
                type = item.Element("type").Value,
                main_question_id = Convert.ToInt32(item.Element("main_question_id").Value),
                description = item.Element("description").Value
            }).ToList();
    }

    private void ResetData()
    {
        _waitFor = 0f;
        _playing = 0;
        // The Next button stays disabled until the queued EnableButtons action runs.
        NextButton.interactable = false;
        progress.SetActive(false);

        aktionen.Clear();
        _finished = false;
    }

    public void StartTest(PersGespClass question)
    {
        if (!_persGespDetails.Any())
        {
            LoadPictureDetails();
        }
        ResetData();
        // StartPruefung switches to exam mode only after this returns.
        _pruefungsmode = false;

        _data = question;

        PersGespPicture.sprite = Resources.Load<Sprite>(_data.filename);

        // Queued first so the Next button becomes usable on the first Update after the test
        // starts.
        aktionen.Add(new AktionenClass { Command = Commands.EnableButtons });

        // Common questions are included only when the preference is 1, which is also the default.
        var askCommonQuestion = PlayerPrefs.GetInt(PrefNames.PersGespAskCommonQuestions, 1);
        // Main questions have main_question_id 0 and are taken in orderid order; follow-ups carry
        // their main question's id.
        foreach (var item in _persGespDetails.Where(x => x.main_question_id == 0).OrderBy(x => x.orderid))
        {
            // Picture questions only for the shown picture (picture_id equal to _data.nr),
            // aviation questions always, common ones depending on the preference.
            if ((item.type == "common" && askCommonQuestion == 1) || (item.type == "picture" && item.picture_id == _data.nr) || item.type == "aviation")
            {
                Add(item.question_english, item.audiofile, item.description);
                var relatedQuestions = _persGespDetails.Where(x => x.main_question_id == item.id).ToList();
                // The int overload of Random.Range excludes the upper bound, so any index from 0
                // to Count-1 can be chosen; each selected main question needs at least one
                // follow-up, since Range(0,0) returns 0 and indexing an empty list throws.
                var related = relatedQuestions[UnityEngine.Random.Range(0, relatedQuestions.Count())];
                Add(related.question_english, related.audiofile, related.description);
            }
        }
        
        // Being last, Solve runs only after every question's wait has ended or been skipped.
        aktionen.Add(new AktionenClass { Command = Commands.Solve });
    }

    /// <summary>
    /// Each question becomes five actions: question text, description text, a ping sound, the
    /// question audio, then a 60-second answer pause.
    /// </summary>
    private void Add(string question, string audiofile, string description)
    {
        aktionen.Add(new AktionenClass { Command = Commands.DisplayText1, Parameter1 = question});
        aktionen.Add(new AktionenClass { Command = Commands.DisplayText2, Parameter1 = description});
        aktionen.Add(new AktionenClass { Command = Commands.Play, Parameter1 = "ping" });
        aktionen.Add(new AktionenClass { Command = Commands.Play, Parameter1 = audiofile });
        aktionen.Add(new AktionenClass { Command = Commands.Wait, Parameter2 = 60});
    }

    public void StartPruefung(PruefungClass pc)
    {
        _pruefungClass = pc;
        _pruefungClass.persgesptest.status = pruefungstatus.started;
        StartTest(pc.persgesptest.pruefung);
        // Must follow StartTest, which sets the mode back to false.
        _pruefungsmode = true;
    }

    public void NextButtonPressed()
    {
        // Clearing both counters unblocks the queue, so Update continues on the next frame with
        // whatever action is then at the head.
        _waitFor = 0f;
        _playing = 0;
        audioSource.Stop();
        if (_pruefungsmode == false)
        {
            // In exercise mode SetAusgefuehrt gets 0 on every press and 1 only when the run has
            // finished.
            _data.SetAusgefuehrt(0);
            if (_finished)
            {
                _data.SetAusgefuehrt(1);
                GlobalFunctions.TweenWindow(null, PersGespOptionsWindow);
                return;
            }
        }
        else
        {
            if (_finished)
            {
                // Exam mode stores the finished status on the shared exam object and hands it back
                // to the start screen instead of setting a done mark.
                _pruefungClass.persgesptest.status = pruefungstatus.finished;
                PruefungStartScreen.GetComponent<PruefungScript>().PruefungData = _pruefungClass;
                GlobalFunctions.TweenWindow(null, PruefungStartScreen);
                return;
            }
        }

        // Drops actions up to the next question's DisplayText1 or the final Solve, which stay
        // queued so the next question, or the end of the run, starts from there.
        if (aktionen.Any())
        {
            do
            {
                if (aktionen[0].Command == Commands.Solve ||
                   aktionen[0].Command == Commands.DisplayText1)
                {
                    break;
                }
                else
                {
                    aktionen.RemoveAt(0);
                }
            } while (aktionen.Any());
        }
    }

    /// <summary>
    /// Calls the next aktion
    /// </summary>
    private void NextAktion()
    {
        if (aktionen.Any())
        {
            switch (aktionen[0].Command)
            {
                case Commands.Play:
                    var clip = Resources.Load(aktionen[0].Parameter1) as AudioClip;

                    // A missing clip only logs; _playing stays 0, so the queue moves on in the
                    // next Update instead of stalling.
                    if (clip != null && audioSource != null)
                    {
                        audioSource.clip = clip;
                        audioSource.Play();
                        _playing = 1;
                    }
                    else
                    {
                        Debug.Log("Audiofile not found or Audiosource not defined");
                    }
                    
                    break;
                case Commands.Solve:
                    // NextButtonPressed sees _finished and leaves the screen; the Solve entry is
                    // removed below.
                    _finished = true;
                    NextButtonPressed();
                    break;
                case Commands.Wait:
                    // Both are set so CountDownTimer can compute the remaining fraction of the
                    // bar.
                    _waitFor = aktionen[0].Parameter2;
                    _maxWaitFor = aktionen[0].Parameter2;
                    progress.GetComponent<Image>().fillAmount = 1f;
                    progress.SetActive(true);
                    break;
                case Commands.EnableButtons:
                    NextButton.interactable = true;
                    break;
                case Commands.DisplayText1:
                    Text1.text = aktionen[0].Parameter1;
                    break;
                case Commands.DisplayText2:
                    DescriptionText.text = aktionen[0].Parameter1;
                    break;
            }
            // Removes the action just executed; the check keeps the removal from failing if the
            // list became empty while it ran.
            if (aktionen.Any())
            {
                aktionen.RemoveAt(0);
            }
        }
    }
}
