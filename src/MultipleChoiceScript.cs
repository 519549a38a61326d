/*
 * Runs one multiple-choice listening question, or a series of them, as a queue of steps. StartTest
 * or StartPruefung fills aktionen, and NextAktion executes and removes the head entry. Update
 * advances the queue once per frame while no wait is counting and no clip is playing.
 * CountDownTimer ends Wait steps, and the end of a clip ends Play steps. Shuffle puts the correct
 * answer at a random displayed position and records in _ox which answer index each position shows.
 * OptionPressed, Solve, the explanation button and NextButtonPressed all read these positions, and
 * in exam mode they write mapping, pick and result back into the PruefungClass entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MultipleChoiceScript : MonoBehaviour
{
	public Text [] OptionText;
	public Text BeschreibungsText;
	public GameObject progress;
	public Button NextButton;
	public GameObject [] Options;
	public AudioSource audioSource;
	public GameObject ErklaerungButton;
	public GameObject MultipleChoiceOptionsWindow;
	public GameObject MultipleChoiceDescriptionWindow;
	public Text QuestionCountText;
	public GameObject PruefungStartScreen;
	/// <summary>
	/// Pending steps, always executed from index 0. StartTest, StartPruefung and Stop clear it, and
	/// so does a Next step in practice mode.
	/// </summary>
	private List<AktionenClass> aktionen = new List<AktionenClass>();
	public Text QuestionText;

	/// <summary>
	/// A value of 1 means three options and the _en question and answer texts; any other value
	/// means four options and the other texts.
	/// </summary>
	private int _lbaMode;
	/// <summary>
	/// Playback state: 0 is idle, 1 is set after a Play step started a clip, and 2 is set once the
	/// source was seen playing. Going from 2 to stopped advances the queue, so a Play step lasts
	/// until its clip ends.
	/// </summary>
	private int _playing;
	/// <summary>
	/// Seconds left in the current Wait step; while it is above zero Update does not advance the
	/// queue. _maxWaitFor keeps the start value for the progress ratio.
	/// </summary>
	private float _waitFor;
	private float _maxWaitFor;

	/// <summary>
	/// Displayed position (0 to 3) the user last picked, or -1 for none.
	/// </summary>
	private int _pressed= -1;
	/// <summary>
	/// Displayed position that holds the correct answer; -1 until a Shuffle step runs.
	/// </summary>
	private int _correctRandomPosition = -1;
	/// <summary>
	/// For each displayed position, the index into the question's answer arrays shown there; -1
	/// marks an unused slot, and the fourth slot stays unused in three-option mode.
	/// </summary>
	private int[] _ox = { -1, -1, -1 , -1};
	/// <summary>
	/// Set once the question is over; the next NextButtonPressed call then only leaves the screen.
	/// </summary>
	private bool _finished;
	private MultipleChoicesClass actualQuestion;
	private bool _pruefungsmode;
	private PruefungClass _pruefungClass;
	/// <summary>
	/// Index into _pruefungClass.mctests of the question on screen, set by the SetData step.
	/// </summary>
	private int _actualPruefungNr;

    void Start ()
    {
		// CountDownTimer ticks once a second from the first frame on. It does nothing unless a
		// Wait step has set _waitFor.
		InvokeRepeating("CountDownTimer",0,1f);
	}
    void Update()
    {
	    // The two stages make a Play step finish only after its clip was seen playing and has then
	    // stopped.
	    if (_playing == 1 && audioSource != null && audioSource.isPlaying)
	    {
		    _playing = 2;
	    }
	    if (_playing == 2 && audioSource != null && audioSource.isPlaying == false)
	    {
		    _playing = 0;
		    NextAktion();
	    }
	    // Steps that neither wait nor play run one per frame. For example, Shuffle,
	    // DisplayDescription and ShowAnswers at the start of StartTest take three consecutive
	    // frames.
	    if (_waitFor == 0 && _playing == 0 && aktionen.Any())
	    {
		    NextAktion();
	    }
    }

    void CountDownTimer()
    {
	    if (_waitFor > 0)
	    {
		    // The ratio is shown before the decrement. For a Wait of 15 the ticks show 15/15,
		    // 14/15 … 1/15, and the 15th tick reaches 0, hides the bar and runs the next step.
		    progress.GetComponent<Image>().fillAmount = (1f/_maxWaitFor*_waitFor);
		    _waitFor--;
		    if (_waitFor == 0)
		    {
			    progress.SetActive(false);
			    NextAktion();
		    }
	    }
    }
    /// <summary>
    /// Blanks the screen: it hides and locks all four options, resets their colors, stops audio and
    /// clears the wait, pick and shuffle state. It also nulls actualQuestion, so a question must be
    /// assigned before the next Shuffle step runs.
    /// </summary>
    void ResetData()
    {
	    for (var i = 0; i < 4; i++)
	    {
		    Options[i].GetComponent<Button>().interactable = false;
		    GlobalFunctions.getChildGameObject(Options[i], "SelectImage", true).GetComponent<Image>().color = ProgramColors.fullTransparent;
		    Options[i].GetComponent<Button>().colors = ProgramColors.ButtonNeutral;
		    Options[i].SetActive(false);
	    }

	    QuestionCountText.text = "";
	    _waitFor = 0;
	    _playing = 0;
	    audioSource.Stop();
	    NextButton.interactable = false;
	    progress.SetActive(false);
	    _pressed = -1;
	    _correctRandomPosition = -1;
	    _finished = false;
	    ErklaerungButton.SetActive(false);
	    actualQuestion = null;
	    for (int i = 0; i < 4; i++)
	    {
		    _ox[i] = -1;
	    }
    }

	/// <summary>
	/// Queues one practice question. A read_now clip plays, then there is a 15-second wait, and the
	/// buttons are enabled. The clip plays twice with a 10-second wait between. After 15 more
	/// seconds Solve shows the result and Next ends the question. Because ResetData cleared any
	/// wait and playback, the queue starts on the next Update.
	/// </summary>
	public void StartTest(MultipleChoicesClass question, int lbaMode)
	{
		_lbaMode = lbaMode;
		_pruefungsmode = false;
		ResetData();
		actualQuestion = question;
		aktionen.Clear();
		// Parameter2 is not read here, because the copy into mctests only happens in exam mode.
		aktionen.Add(new AktionenClass { Command = Commands.Shuffle, Parameter2 = -1 });
		aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription,Parameter1 = "Lesen Sie sich jetzt die Antworten durch" });
		aktionen.Add(new AktionenClass {Command = Commands.ShowAnswers});
		aktionen.Add(new AktionenClass { Command = Commands.Play,Parameter1 = "read_now" });
		aktionen.Add(new AktionenClass { Command = Commands.Wait,Parameter2 = 15 });
		aktionen.Add(new AktionenClass { Command = Commands.EnableButtons });
		aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription,Parameter1 = "Hören Sie sich die Audiodatei an"});
		aktionen.Add(new AktionenClass { Command = Commands.Play,Parameter1 = "ping" });
		aktionen.Add(new AktionenClass { Command = Commands.Play,Parameter1 = question.audiofile });
		aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription,Parameter1 = "Sie haben jetzt 10 Sekunden Zeit um sich die Antworten nochmals durchzulesen"});
		aktionen.Add(new AktionenClass { Command = Commands.Wait,Parameter2 = 10 });
		aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription,Parameter1 = "Hören Sie sich die Audiodatei ein zweites mal an"});
		aktionen.Add(new AktionenClass { Command = Commands.Play,Parameter1 = "ping" });
		aktionen.Add(new AktionenClass { Command = Commands.Play,Parameter1 = question.audiofile });
		aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription,Parameter1 = "Beantworten Sie die Frage"});
		aktionen.Add(new AktionenClass { Command = Commands.Wait,Parameter2 = 15 });
		aktionen.Add(new AktionenClass { Command = Commands.Solve}); 
		aktionen.Add(new AktionenClass { Command = Commands.Next}); 
	}

	/// <summary>
	/// Queues every exam question in mctests order, with Parameter2 carrying the question's index.
	/// Each block begins with ResetData and then SetData, so actualQuestion is set before its
	/// Shuffle. There is no Solve step, so no result is shown during the exam. An empty mctests
	/// leaves the queue empty.
	/// </summary>
	public void StartPruefung(PruefungClass pc)
	{
		_pruefungsmode = true;
		_pruefungClass = pc;
		_lbaMode = pc.LBAMode;
		aktionen.Clear();
		int counter = -1;
		foreach (var t in pc.mctests)
		{
			counter++;
			aktionen.Add(new AktionenClass { Command = Commands.ResetData});
			aktionen.Add(new AktionenClass { Command = Commands.SetData, Parameter2 = counter});
			aktionen.Add(new AktionenClass { Command = Commands.EnableButtons  });
			aktionen.Add(new AktionenClass { Command = Commands.DisplayQuestionCount, Parameter1 = "Frage " + (counter+1).ToString() + " von " + pc.mctests.Count().ToString() });
			aktionen.Add(new AktionenClass { Command = Commands.Shuffle,Parameter2 = counter});
			aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription,Parameter1 = "Lesen Sie sich jetzt die Antworten durch" });
			aktionen.Add(new AktionenClass {Command = Commands.ShowAnswers});
			aktionen.Add(new AktionenClass { Command = Commands.Play,Parameter1 = "read_now" });
			aktionen.Add(new AktionenClass { Command = Commands.Wait,Parameter2 = 15 });
			aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription,Parameter1 = "Hören Sie sich die Audiodatei an"});
			aktionen.Add(new AktionenClass { Command = Commands.Play,Parameter1 = "ping" });
			aktionen.Add(new AktionenClass { Command = Commands.Play,Parameter1 = t.pruefung.audiofile });
			aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription,Parameter1 = "Sie haben jetzt 10 Sekunden Zeit um sich die Antworten nochmals durchzulesen"});
			aktionen.Add(new AktionenClass { Command = Commands.Wait,Parameter2 = 10 });
			aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription,Parameter1 = "Hören Sie sich die Audiodatei ein zweites mal an"});
			aktionen.Add(new AktionenClass { Command = Commands.Play,Parameter1 = "ping" });
			aktionen.Add(new AktionenClass { Command = Commands.Play,Parameter1 = t.pruefung.audiofile });
			aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription,Parameter1 = "Beantworten Sie die Frage"});
			aktionen.Add(new AktionenClass { Command = Commands.Wait,Parameter2 = 15 });
			// Each block ends with Next, and NextButtonPressed then drops everything up to the
			// following block's ResetData.
			aktionen.Add(new AktionenClass { Command = Commands.Next}); 
		}
	}

	void NextAktion()
	{
		Debug.Log("Next Aktion");
		if (aktionen.Any())
		{
			Debug.Log(aktionen[0].Command);
			switch (aktionen[0].Command)
			{
					case Commands.Wait:
						_waitFor = aktionen[0].Parameter2;
						_maxWaitFor = aktionen[0].Parameter2;
						progress.GetComponent<Image>().fillAmount = 1 ;
						progress.SetActive(true);
						break;
					case Commands.Play:
						var clip = Resources.Load(aktionen[0].Parameter1) as AudioClip;
						if(clip != null && audioSource != null)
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
						Solve();
						break;
					case Commands.Next:
						NextButtonPressed();
						break;
					case Commands.Shuffle:
						// Range with int bounds excludes the upper bound, so the position is 0 to
						// 2 with three options and 0 to 3 with four. correct is 1-based, hence the
						// -1.
						_correctRandomPosition = UnityEngine.Random.Range(0, _lbaMode == 1 ? 3 : 4);
						_ox[_correctRandomPosition] = actualQuestion.correct-1;
						// Other positions draw indexes 0 to 3 until one not yet in _ox comes up,
						// so every position shows a different answer. Example with four options,
						// correct 3 and position 1: _ox starts as [-1,2,-1,-1], and positions 0, 2
						// and 3 then receive 0, 1 and 3 in random order.
						for (int i = 0; i < (_lbaMode == 1 ? 3 : 4); i++)
						{
							if (i != _correctRandomPosition)
							{
								var v = -1;
								do
								{
									v = UnityEngine.Random.Range(0, 4);
								} while (v == _ox[0] || v == _ox[1] || v == _ox[2] || v == _ox[3]);
								_ox[i] = v;
							}
							// Any index 0 to 3 can be drawn, so both answer arrays need at least
							// four entries.
							OptionText[i].text = _lbaMode == 1 ? actualQuestion.answer_en[_ox[i]] : actualQuestion.answer[_ox[i]];
							if (_pruefungsmode)
							{
								// The copy is rewritten on every pass; after the last pass the
								// exam entry holds the full mapping and the correct position.
								_pruefungClass.mctests[aktionen[0].Parameter2].ox = new[]{_ox[0],_ox[1],_ox[2],_ox[3]};
								_pruefungClass.mctests[aktionen[0].Parameter2].correctRandomPosition = _correctRandomPosition;
							}
						}

						QuestionText.text = _lbaMode == 1 ? actualQuestion.question_en : actualQuestion.question;
						break;
					case Commands.DisplayDescription:
						BeschreibungsText.text = aktionen[0].Parameter1;
						break;
					case Commands.DisplayQuestionCount:
						QuestionCountText.text = aktionen[0].Parameter1;
						break;
					case Commands.ShowAnswers:
						for (int i = 0; i < (_lbaMode == 1 ? 3 : 4); i++)
						{
							Options[i].SetActive(true);
						}
						break;
					case Commands.EnableButtons:
						// In practice mode this comes after the first 15-second wait; in exam mode
						// it comes right after SetData, before the answers are shown.
						for (int i = 0; i < (_lbaMode == 1 ? 3 : 4); i++)
						{
							Options[i].GetComponent<Button>().interactable = true;
							
						}
						NextButton.interactable = true;
						break;
					case Commands.ResetData:
						ResetData();
						break;
					case Commands.SetData:
						actualQuestion = _pruefungClass.mctests[aktionen[0].Parameter2].pruefung;
						_actualPruefungNr = aktionen[0].Parameter2;
						break;
			}
			// A Next step can empty the queue first, since practice mode clears it. After an exam
			// Next, this removal drops the ResetData left at the head, which NextButtonPressed has
			// already carried out directly.
			if(aktionen.Any())
				aktionen.RemoveAt(0);
		}
	}

	void OnDisable()
	{
		Stop();
	}

	/// <summary>
	/// i is a displayed position, not an answer index. A later press replaces an earlier one, and
	/// in exam mode the position is stored as selectedAnswer.
	/// </summary>
	public void OptionPressed(int i)
	{
		_pressed = i;
		if (_pruefungsmode)
		{
			_pruefungClass.mctests[_actualPruefungNr].selectedAnswer = i;
		}
	}

	/// <summary>
	/// Translates displayed positions into answer indexes through _ox, using -1 when nothing was
	/// picked. The button is only shown by Solve, so a Shuffle has already set
	/// _correctRandomPosition.
	/// </summary>
	public void ErklaerungsButtonPressed()
	{
		int selAnswer = _pressed != -1 ? _ox[_pressed] : -1;
		int correctAns = _ox[_correctRandomPosition];
		MultipleChoiceDescriptionWindow.GetComponent<MultipleChoiceDescriptionScript>().SetData(actualQuestion,selAnswer,correctAns,gameObject,_lbaMode == 1);
		GlobalFunctions.TweenWindow(null, MultipleChoiceDescriptionWindow);
	}

	public void NextButtonPressed()
	{
		if (_finished)
		{
			GlobalFunctions.TweenWindow(null, MultipleChoiceOptionsWindow);
			return;
		}
		// In practice mode the first press solves, unless the queue's Solve already did, and drops
		// the remaining steps; the second press leaves the screen.
		if (_pruefungsmode == false)
		{
			// ResetData hides the explanation button and only Solve shows it, so its visibility
			// tells whether the question was already solved.
			if (!ErklaerungButton.activeSelf)
				Solve();
			if(aktionen.Any())
				aktionen.Clear();
			// Zeroing the wait keeps CountDownTimer from running a step later.
			_waitFor = 0;
			progress.SetActive(false);
			_finished = true;
			return;
		}
		// Exam path. bestanden becomes 1 for a correct pick and -1 for no pick; a wrong pick
		// leaves whatever value the entry had.
		audioSource.Stop();
		_pruefungClass.mctests[_actualPruefungNr].status = pruefungstatus.finished;
		if (_pressed == _correctRandomPosition)
			_pruefungClass.mctests[_actualPruefungNr].bestanden = 1;
		if (_pressed == -1)
			_pruefungClass.mctests[_actualPruefungNr].bestanden = -1;
		// Drops the rest of this question's block up to the next ResetData, so a manual press
		// skips the remaining clips and waits. On the last question this empties the queue.
		if(aktionen.Any())
		{
			while (true)
			{
				if (aktionen[0].Command == Commands.ResetData)
					break;
				aktionen.RemoveAt(0);
				if (!aktionen.Any()) break;
			}
		}
		Debug.Log("Action left: " + aktionen.Count());
		PruefungStartScreen.GetComponent<PruefungScript>().SetPruefungData(_pruefungClass);
		if (!aktionen.Any())
		{
			PruefungStartScreen.GetComponent<PruefungScript>().PruefungData = _pruefungClass;
			GlobalFunctions.TweenWindow(null,PruefungStartScreen);
			Debug.Log("Finished");
			_finished = true;
		}
		else
		{
			// More questions follow, so the screen is reset here and the next block runs from the
			// following frame.
			ResetData();
		}
	    
    }

	/// <summary>
	/// Locks and greys all options. The picked option gets the blue highlight and wrong colors;
	/// with no pick, every option gets wrong colors. The correct position is then recolored last,
	/// which overrides wrong colors when the pick was right. It plays the feedback sound, shows the
	/// explanation button and records 1 for a right pick or 0 otherwise.
	/// </summary>
	public void Solve()
	{
		audioSource.Stop();
		for (int i = 0; i < (_lbaMode == 1 ? 3 : 4); i++)
		{
			Options[i].GetComponent<Button>().interactable = false;
			GlobalFunctions.getChildGameObject(Options[i], "SelectImage", false).GetComponent<Image>().color = ProgramColors.grayButtonColor;
		}
		if (_pressed != -1)
		{
			GlobalFunctions.getChildGameObject(Options[_pressed], "SelectImage", false).GetComponent<Image>().color = ProgramColors.blueButtonColor;
			Options[_pressed].GetComponent<Button>().colors = ProgramColors.ButtonWrong;
		}
		else
		{
			for (int i = 0; i < (_lbaMode == 1 ? 3 : 4); i++)
				Options[i].GetComponent<Button>().colors = ProgramColors.ButtonWrong;
		}

		Options[_correctRandomPosition].GetComponent<Button>().colors = ProgramColors.ButtonCorrect;
		GlobalFunctions.PlaySound(audioSource,_pressed == _correctRandomPosition ? "correct" : "wrong");
		ErklaerungButton.SetActive(true);
		actualQuestion.SetAusgefuehrt(_pressed == _correctRandomPosition ? 1 : 0);
	}
	/// <summary>
	/// Called from OnDisable, so leaving the screen ends the sequence and its audio.
	/// </summary>
	public void Stop()
	{
		_playing = 0;
		aktionen.Clear();
		if(audioSource.isPlaying)
			audioSource.Stop();
	}
}
