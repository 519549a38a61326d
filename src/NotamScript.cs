/*
 * Builds a fill-in-the-gaps exercise from a German text, scores it, and shows the English text
 * beside it. Tokens starting with "$$" become dropdown buttons, and their answers come from the
 * XML resource "notamdetails". Start creates hidden labels for measuring characters, and a later
 * Update reads their sizes. StartTest and StartPruefung only reset and set _startNow; Update then
 * calls StartTestInternal once the sizes are known. That method wraps words into lines and queues
 * actions, which NextAktion runs, driven by Update, the audio state and the one-second
 * CountDownTimer. NextButtonPressed grades the dropdowns and stores the result on the question or
 * on the exam record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NotamScript : MonoBehaviour
{
    /// <summary>
    /// Its Image fillAmount shows the share of the current Wait still left, and it is only active
    /// while a Wait runs.
    /// </summary>
    public GameObject progress;

    public Button NextButton;

    public AudioSource audioSource;

    public GameObject NotamOptionsWindow;
    public GameObject ContentPanel;
    public GameObject TextPrefab;
    public GameObject LinePrefab;
    public Text EnglischNotam;

    public GameObject ButtonPrefab;
    public GameObject PruefungStartScreen;

    /// <summary>
    /// Wrap limit compared against widths that StartTestInternal sums from measured character
    /// sizes, not against real layout.
    /// </summary>
    public int MaxContentSize = 500;

    private List<NotamDetailsClass> _notamDetails = new List<NotamDetailsClass>();
    private NotamClass _data;
    /// <summary>
    /// Audio state for a Play action: 0 idle, 1 after Play was called, 2 once the source was seen
    /// playing; Update sets it back to 0 and runs the next action when the clip stops.
    /// </summary>
    private int _playing;
    /// <summary>
    /// Seconds left in the current Wait; while it is above zero, Update does not advance the queue.
    /// </summary>
    private float _waitFor;
    private float _maxWaitFor;
    /// <summary>
    /// Set after grading, so the next press of the Next button opens the options window instead of
    /// grading again.
    /// </summary>
    private bool _finished;
    private List<AktionenClass> aktionen = new List<AktionenClass>();
    /// <summary>
    /// Sizes of the characters 33 to 122; StartTestInternal waits until this list is filled.
    /// </summary>
    private List<CharSizeClass> charSizes = new List<CharSizeClass>();
    /// <summary>
    /// Makes Update skip reading sizes in the frame the measuring labels were created.
    /// </summary>
    private bool _layoutPending;
    private bool _startNow;

    private bool _pruefungsmode;
    private PruefungClass _pruefungClass;

    // Start is called before the first frame update
    void Start()
    {
        if (!charSizes.Any())
        {
            CreateChars();
            _layoutPending = true;
        }

        // Ticks once per second, so Wait parameters count in seconds.
        InvokeRepeating("CountDownTimer", 0f, 1.0f);
    }

    private void CreateChars()
    {
        // Throwaway line with one label per character from '!' (33) to 'z' (122); Update reads
        // each label's size and then destroys the line.
        var testline = Instantiate(LinePrefab);
        testline.name = "testline";
        testline.transform.SetParent(ContentPanel.transform);
        testline.transform.localScale = new Vector3(1, 1, 1);

        for (var i = 33; i < 123; i++)
        {
            var newChar = Instantiate(TextPrefab);
            newChar.name = "char" + i;
            newChar.GetComponent<Text>().text = Convert.ToString((char)i);
            newChar.transform.SetParent(testline.transform);
            newChar.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Sizes are read here and not in CreateChars, and not in the frame the labels were created,
        // because layout has not run in that frame.
        if (_layoutPending)
            _layoutPending = false;
        else if (!charSizes.Any())
        {
            // If no label is found, charSizes stays empty and this runs again in the next frame.
            for (var i = 33; i < 123; i++)
            {
                GameObject go = GlobalFunctions.getChildGameObject(ContentPanel, "char" + i);
                if (go)
                {
                    var charSize = new CharSizeClass { c = (char)i, size = go.GetComponent<RectTransform>().sizeDelta };
                    charSizes.Add(charSize);
                }
            }

            if (charSizes.Any())
            {
                GameObject go = GlobalFunctions.getChildGameObject(ContentPanel, "testline");
                if (go)
                {
                    Destroy(go);
                }
            }
        }

        // State 1 must first see isPlaying turn true, so a frame before playback begins is not
        // taken as the end of the clip.
        if (_playing == 1 && audioSource != null && audioSource.isPlaying)
        {
            _playing = 2;
        }

        if (_playing == 2 && audioSource != null && audioSource.isPlaying == false)
        {
            _playing = 0;
            NextAktion();
        }

        // Actions that end at once (EnableButtons, Solve, a failed Play) run one per frame here
        // until a Wait or a playing clip holds the queue.
        if (_waitFor == 0 && _playing == 0 && aktionen.Any())
        {
            NextAktion();
        }

        // The test is built here and not in StartTest, so ResetData's destroyed children are gone
        // before the new lines are added, and once the widths are known.
        if (_startNow && charSizes.Any())
        {
            StartTestInternal();
        }
    }

    void CountDownTimer()
    {
        if (_waitFor > 0)
        {
            // Example: a 240 s wait with 120 s left gives 1/240*120 = 0.5; the fill is set before
            // the decrement, so the last fill shown is 1/240.
            progress.GetComponent<Image>().fillAmount = 1f / _maxWaitFor * _waitFor;
            _waitFor--;
            if (_waitFor == 0)
            {
                progress.SetActive(false);
                NextAktion();
            }
        }
    }

    private void ResetData()
    {
        NextButton.interactable = false;

        progress.GetComponent<Image>().fillAmount = 1;
        progress.SetActive(false);
        _finished = false;
        aktionen.Clear();
        _data = null;
        _waitFor = 0;
        _playing = 0;

        // Removes the lines and dropdowns of the previous run; grading finds dropdowns by name
        // under ContentPanel, so leftovers would be counted.
        GlobalFunctions.DestroyChildObjects(ContentPanel.gameObject);
    }

    private void LoadNotamDetails()
    {
        // Each RECORD needs nr, wort and aw1 to aw6; a missing element makes .Value throw on null,
        // and a non-numeric nr makes Convert.ToInt32 throw.
        var notamAsset = Resources.Load("notamdetails") as TextAsset;
        if (notamAsset == null)
        {
            // The list stays empty, so the next start tries to load again.
            return;
        }

        var doc = XDocument.Parse(notamAsset.GetTextWithoutBOM());
        _notamDetails = doc.Element("RECORDS").Elements("RECORD").Select(item =>
            {
                return new NotamDetailsClass
                {
                    nr = Convert.ToInt32(item.Element("nr").Value),
                    wort = item.Element("wort").Value,
                    antwort = new[]
                    {
                        item.Element("aw1").Value, item.Element("aw2").Value, item.Element("aw3").Value,
                        item.Element("aw4").Value, item.Element("aw5").Value, item.Element("aw6").Value
                    }
                };
            }
        ).ToList();
    }

    public void StartTest(NotamClass question)
    {
        if (!_notamDetails.Any())
        {
            LoadNotamDetails();
        }
        ResetData();
        _pruefungsmode = false;
        Debug.Log("Reset Data");
        _data = question;
        // Update builds the exercise in a later frame.
        _startNow = true;
    }

    public void StartPruefung(PruefungClass pruefung)
    {
        if (!_notamDetails.Any())
        {
            LoadNotamDetails();
        }
        ResetData();
        _pruefungsmode = true;
        _pruefungClass = pruefung;
        // Marked started here; NextButtonPressed sets it to finished along with the counts.
        _pruefungClass.notamtest.status = pruefungstatus.started;
        Debug.Log("Reset Data");
        _data = _pruefungClass.notamtest.pruefung;
        _startNow = true;
    }
    private void StartTestInternal()
    {
        Debug.Log("Start Test internal");
        _startNow = false;
        EnglischNotam.text = _data.englisch;

        // A space before each newline makes the newline start its own token. Example: "A\n\nB"
        // becomes "A \n \nB" and splits into "A", "\n" and "\nB": the lone "\n" opens a line
        // holding one space label, and "\nB" opens another line and is shown as "B".
        var s = _data.deutsch.Replace("\n", " \n");
        var splitted = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

        var LineCount = 0;
        var currentLine = Instantiate(LinePrefab);
        LineCount++;
        currentLine.name = "Line" + LineCount;
        currentLine.transform.SetParent(ContentPanel.transform);
        currentLine.transform.localScale = new Vector3(1, 1, 1);
        var DropDownCount = 0;
        var LineWidth = 0;

        foreach (var sx in splitted)
        {
            var used = false;
            var s1 = sx;
            // Only a bare newline token lands here, because splitting on spaces leaves no token
            // with a space in it.
            if (s1 == "\n" || s1 == " \n")
            {
                currentLine = Instantiate(LinePrefab);
                LineCount++;
                currentLine.name = "Line" + LineCount;
                currentLine.transform.SetParent(ContentPanel.transform);
                currentLine.transform.localScale = new Vector3(1, 1, 1);
                LineWidth = 0;
                used = true;

                var newWord = Instantiate(TextPrefab);
                newWord.GetComponent<Text>().text = " ";
                newWord.transform.SetParent(currentLine.transform);
                newWord.transform.localScale = new Vector3(1, 1, 1);
            }

            // A newline followed by text opens a new line, has the newline stripped, and then
            // falls through to be placed as a word or dropdown.
            if (s1.StartsWith("\n") || s1.StartsWith(" \n"))
            {
                if (!used)
                {
                    currentLine = Instantiate(LinePrefab);
                    LineCount++;
                    currentLine.name = "Line" + LineCount;
                    currentLine.transform.SetParent(ContentPanel.transform);
                    currentLine.transform.localScale = new Vector3(1, 1, 1);
                    LineWidth = 0;
                    s1 = s1.Replace(" \n", "");
                    s1 = s1.Replace("\n", "");
                }
            }

            // The whole token, with "$$" and any trailing punctuation, is the lookup key in
            // GetAnswers.
            if (s1.StartsWith("$$") && !used)
            {
                var dropDown = Instantiate(ButtonPrefab);
                // answers is shuffled, while correctAnswer is the first non-empty answer in record
                // order, taken from an unshuffled call.
                dropDown.GetComponent<DropDownButton>().answers = GetAnswers(s1);
                dropDown.GetComponent<DropDownButton>().correctAnswer = GetAnswers(s1, false)[0];
                // Numbered 0, 1, 2 in text order; NextButtonPressed walks these names and stops at
                // the first missing one.
                dropDown.name = "DropDown" + DropDownCount;
                DropDownCount++;
                // A dropdown counts as 250 wide. Example with MaxContentSize 500: at 240 used, 490
                // stays on the line and becomes 495 with the 5 gap; a next dropdown reaches 745
                // and opens a new line starting at 250.
                LineWidth += 250;
                if (LineWidth >= MaxContentSize)
                {
                    currentLine = Instantiate(LinePrefab);
                    LineCount++;
                    currentLine.name = "Line" + LineCount;
                    currentLine.transform.SetParent(ContentPanel.transform);
                    currentLine.transform.localScale = new Vector3(1, 1, 1);
                    LineWidth = 250;
                }
                else
                {
                    LineWidth += 5;
                }

                dropDown.transform.SetParent(currentLine.transform);
                dropDown.transform.localScale = new Vector3(1, 1, 1);
                used = true;
            }

            if (!used)
            {
                var newWord = Instantiate(TextPrefab);
                newWord.GetComponent<Text>().text = s1;
                // The same wrap rule applies, and a wrapped word starts the new line's width
                // without a gap.
                var wordWidth = GlobalFunctions.GetSizeOfWord(s1, charSizes);
                LineWidth += wordWidth;
                if (LineWidth >= MaxContentSize)
                {
                    currentLine = Instantiate(LinePrefab);
                    LineCount++;
                    currentLine.name = "Line" + LineCount;
                    currentLine.transform.SetParent(ContentPanel.transform);
                    currentLine.transform.localScale = new Vector3(1, 1, 1);
                    LineWidth = wordWidth;
                }
                else
                {
                    LineWidth += 5;
                }

                newWord.transform.SetParent(currentLine.transform);
                newWord.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        // Queue: enable Next, wait 240 seconds, then grade automatically in practice mode only; in
        // exam mode only the Next button grades.
        aktionen.Add(new AktionenClass { Command = Commands.EnableButtons });
        aktionen.Add(new AktionenClass { Command = Commands.Wait, Parameter2 = 240 });

        if (!_pruefungsmode)
        {
            aktionen.Add(new AktionenClass { Command = Commands.Solve });
        }

        Debug.Log("Aktionen added");
    }

    private string[] GetAnswers(string word, bool shuffle = true)
    {
        // Exact match first; if none, one trailing '.', ',' or ':' is removed and the lookup
        // retried, so "$$XYZ," is looked up as "$$XYZ".
        var details = _notamDetails.Find(x => x.wort == word);
        if (details == null)
        {
            if (word.EndsWith(".") || word.EndsWith(",") || word.EndsWith(":"))
            {
                word = word.Remove(word.Length - 1);
                details = _notamDetails.Find(x => x.wort == word);
            }
        }

        if (details != null)
        {
            var list = new List<string>();
            foreach (var s in details.antwort)
            {
                // Empty aw fields are dropped, so a record may offer fewer than six answers.
                if (!String.IsNullOrEmpty(s))
                {
                    list.Add(s);
                }
            }
            if (shuffle)
            {
				list.Shuffle();
            }

            return list.ToArray();
        }

        Debug.Log("NOT FOUND: " + word);
        return null;
    }

    void NextAktion()
    {
        if (aktionen.Any())
        {
            // Only the head runs; Play and Wait only start something, and Update or CountDownTimer
            // call this again when it ends.
            switch (aktionen[0].Command)
            {
                case Commands.Play:
                    var audioFile = Resources.Load(aktionen[0].Parameter1) as AudioClip;
                    if (audioFile != null && audioSource != null)
                    {
                        audioSource.clip = audioFile;
                        audioSource.Play();
                        _playing = 1;
                    }
                    else
                    {
                        // _playing stays 0, so Update moves on to the next action in a later
                        // frame.
                        Debug.Log("Audiofile not found or Audiosource not defined");
                    }
                    break;
                case Commands.Solve:
                    // Solve grades and clears the queue, which is why the removal below checks for
                    // an empty list.
                    NextButtonPressed();
                    break;
                case Commands.Wait:
                    // _maxWaitFor keeps the start value for the bar's fill ratio.
                    _waitFor = aktionen[0].Parameter2;
                    _maxWaitFor = aktionen[0].Parameter2;
                    progress.GetComponent<Image>().fillAmount = 1;
                    progress.SetActive(true);
                    break;
                case Commands.EnableButtons:
                    NextButton.interactable = true;
                    break;
            }

            if (aktionen.Any())
            {
                aktionen.RemoveAt(0);
            }
        }
    }

    public void NextButtonPressed()
    {
        if (_finished)
        {
            GlobalFunctions.TweenWindow(null, NotamOptionsWindow);
        }
        else
        {
            if (aktionen.Any())
            {
                // Pending actions, audio and the countdown are stopped so no later Solve or Wait
                // fires after the result.
                aktionen.Clear();
            }

            audioSource.Stop();
            _waitFor = 0;
            progress.SetActive(false);

            var DropDownCount = 0;
            var CountWrong = 0;
            var CountRight = 0;
            var answers = new List<string>();
            var correct = new List<string>();

            // Example: with DropDown0 to DropDown4 present, five dropdowns are checked and the
            // loop stops when DropDown5 is not found.
            do {
                GameObject dropDown = GlobalFunctions.getChildGameObject(ContentPanel, "DropDown" + DropDownCount);
                if (!dropDown) break; // no more dropdowns
                // Gets true in practice mode and false in exam mode; the chosen and correct
                // answers are kept in dropdown order.
                if (!dropDown.GetComponent<DropDownButton>().CheckAnswer(!_pruefungsmode))
                {
                    CountWrong++;
                }
                else
                {
                    CountRight++;
                }

                answers.Add(dropDown.GetComponent<DropDownButton>().GetAnswer());
                correct.Add(dropDown.GetComponent<DropDownButton>().GetCorrectAnswer());
                DropDownCount++;
            } while (true);

            if (!_pruefungsmode)
            {
                // Fewer than three wrong passes: 2 wrong gives 1 and 3 wrong gives 0, however many
                // dropdowns there are.
                GlobalFunctions.PlaySound(audioSource, CountWrong < 3 ? "correct" : "wrong");

                _data.SetAusgefuehrt(CountWrong < 3 ? 1 : 0);
            }
            else
            {
                // In exam mode the result goes onto the exam record, which is handed to the exam
                // start screen, and that screen is then shown.
                _pruefungClass.notamtest.countWrong = CountWrong;
                _pruefungClass.notamtest.countRight = CountRight;
                _pruefungClass.notamtest.answers = answers.ToArray();
                _pruefungClass.notamtest.correct = correct.ToArray();
                _pruefungClass.notamtest.status = pruefungstatus.finished;
                _pruefungClass.notamtest.bestanden = CountWrong < 3 ? 1 : 0;
                PruefungStartScreen.GetComponent<PruefungScript>().PruefungData = _pruefungClass;
                GlobalFunctions.TweenWindow(null, PruefungStartScreen);
                Debug.Log("Finished");
                _finished = true;
            }

            _finished = true;
        }
    }
}
