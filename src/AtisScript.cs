using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays one ATIS message, or each message of an exam in turn, while the learner types the four
/// missing values; the steps run as a queue of actions as in MultipleChoiceScript.
/// </summary>
public class AtisScript : MonoBehaviour
{
	public Text AtisText;
	public Text BeschreibungsText;
	public Text QuestionCountText;
	/// <summary>
	/// One field per missing value, [1] to [4] in the text.
	/// </summary>
	public InputField[] Werte;
	public GameObject progress;
	public Button NextButton;
	public AudioSource audioSource;
	public GameObject AtisOptionsWindow;
	public GameObject PruefungStartScreen;
	private List<AktionenClass> aktionen = new List<AktionenClass>();

	/// <summary>
	/// 0 idle, 1 clip started but not yet seen playing, 2 seen playing; the step to 2 keeps a
	/// just-started clip from counting as finished.
	/// </summary>
	private int _playing;
	private float _waitFor;
	private float _maxWaitFor;
	private bool _finished;
	private AtisClass actualAtis;
	private bool _pruefungsmode;
	private PruefungClass _pruefungClass;
	private int _actualPruefungNr;

	void Start()
	{
		// Ticks once per second, so Wait parameters are whole seconds.
		InvokeRepeating("CountDownTimer", 0, 1f);
	}

	void Update()
	{
		if (_playing == 1 && audioSource != null && audioSource.isPlaying)
		{
			_playing = 2;
		}
		if (_playing == 2 && audioSource != null && audioSource.isPlaying == false)
		{
			_playing = 0;
			NextAktion();
		}
		// Runs instant actions back to back, one per frame, until a Wait or Play stops the queue.
		if (_waitFor == 0 && _playing == 0 && aktionen.Any())
		{
			NextAktion();
		}
	}

	void CountDownTimer()
	{
		if (_waitFor > 0)
		{
			progress.GetComponent<Image>().fillAmount = (1f / _maxWaitFor * _waitFor);
			_waitFor--;
			if (_waitFor == 0)
			{
				progress.SetActive(false);
				NextAktion();
			}
		}
	}

	void ResetData()
	{
		foreach (var w in Werte)
		{
			w.text = "";
			w.interactable = false;
			w.GetComponent<Image>().color = ProgramColors.White;
		}
		AtisText.text = "";
		QuestionCountText.text = "";
		_waitFor = 0;
		_playing = 0;
		audioSource.Stop();
		NextButton.interactable = false;
		progress.SetActive(false);
		_finished = false;
		actualAtis = null;
	}

	/// <summary>
	/// Practice run of one message: it is played twice, then Solve scores the fields.
	/// </summary>
	public void StartTest(AtisClass atis)
	{
		_pruefungsmode = false;
		ResetData();
		actualAtis = atis;
		aktionen.Clear();
		AddAktionen(atis);
		aktionen.Add(new AktionenClass { Command = Commands.Solve });
	}

	/// <summary>
	/// Builds every exam message into one queue; each block starts with ResetData, which
	/// NextButtonPressed uses as the marker for skipping to the next message.
	/// </summary>
	public void StartPruefung(PruefungClass pc)
	{
		_pruefungsmode = true;
		_pruefungClass = pc;
		aktionen.Clear();
		int counter = -1;
		foreach (var t in pc.atistests)
		{
			counter++;
			aktionen.Add(new AktionenClass { Command = Commands.ResetData });
			aktionen.Add(new AktionenClass { Command = Commands.SetData, Parameter2 = counter });
			aktionen.Add(new AktionenClass { Command = Commands.DisplayQuestionCount, Parameter1 = "ATIS Meldung " + (counter + 1).ToString() + " von " + pc.atistests.Count().ToString() });
			AddAktionen(t.pruefung);
			// The exam block has no Solve, so results are not shown during an exam.
			aktionen.Add(new AktionenClass { Command = Commands.Next });
		}
	}

	/// <summary>
	/// The steps both modes share: the text, then the message twice with a pause between and the
	/// time to answer after.
	/// </summary>
	void AddAktionen(AtisClass atis)
	{
		aktionen.Add(new AktionenClass { Command = Commands.DisplayText1 });
		aktionen.Add(new AktionenClass { Command = Commands.EnableButtons });
		aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription, Parameter1 = "Hören Sie sich die ATIS Meldung an und ergänzen Sie die fehlenden Werte" });
		aktionen.Add(new AktionenClass { Command = Commands.Play, Parameter1 = "ping" });
		aktionen.Add(new AktionenClass { Command = Commands.Play, Parameter1 = atis.audiofile });
		aktionen.Add(new AktionenClass { Command = Commands.Wait, Parameter2 = 10 });
		aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription, Parameter1 = "Hören Sie sich die ATIS Meldung ein zweites mal an" });
		aktionen.Add(new AktionenClass { Command = Commands.Play, Parameter1 = "ping" });
		aktionen.Add(new AktionenClass { Command = Commands.Play, Parameter1 = atis.audiofile });
		aktionen.Add(new AktionenClass { Command = Commands.DisplayDescription, Parameter1 = "Ergänzen Sie die fehlenden Werte" });
		aktionen.Add(new AktionenClass { Command = Commands.Wait, Parameter2 = 30 });
	}

	void NextAktion()
	{
		if (aktionen.Any())
		{
			switch (aktionen[0].Command)
			{
				case Commands.Wait:
					_waitFor = aktionen[0].Parameter2;
					_maxWaitFor = aktionen[0].Parameter2;
					progress.GetComponent<Image>().fillAmount = 1;
					progress.SetActive(true);
					break;
				case Commands.Play:
					var clip = Resources.Load(aktionen[0].Parameter1) as AudioClip;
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
				case Commands.Next:
					NextButtonPressed();
					break;
				case Commands.DisplayText1:
					AtisText.text = actualAtis.text;
					break;
				case Commands.DisplayDescription:
					BeschreibungsText.text = aktionen[0].Parameter1;
					break;
				case Commands.DisplayQuestionCount:
					QuestionCountText.text = aktionen[0].Parameter1;
					break;
				case Commands.EnableButtons:
					foreach (var w in Werte)
					{
						w.interactable = true;
					}
					NextButton.interactable = true;
					break;
				case Commands.ResetData:
					ResetData();
					break;
				case Commands.SetData:
					_actualPruefungNr = aktionen[0].Parameter2;
					actualAtis = _pruefungClass.atistests[_actualPruefungNr].pruefung;
					_pruefungClass.atistests[_actualPruefungNr].status = pruefungstatus.started;
					break;
			}
			// An action may itself clear the queue, such as Solve via NextButtonPressed, so removal
			// checks again first.
			if (aktionen.Any())
				aktionen.RemoveAt(0);
		}
	}

	void OnDisable()
	{
		Stop();
	}

	public void NextButtonPressed()
	{
		if (_finished)
		{
			GlobalFunctions.TweenWindow(null, AtisOptionsWindow);
			return;
		}
		// In practice mode the first press solves and drops the remaining steps; the second press
		// leaves the screen.
		if (_pruefungsmode == false)
		{
			if (aktionen.Any())
				aktionen.Clear();
			Solve();
			_finished = true;
			return;
		}
		audioSource.Stop();
		var details = _pruefungClass.atistests[_actualPruefungNr];
		details.answers.werte = Werte.Select(x => x.text).ToArray();
		details.bestanden = CountRichtig() == 4 ? 1 : 0;
		details.status = pruefungstatus.finished;
		if (aktionen.Any())
		{
			// Drops the rest of the current message's actions up to the next message's ResetData.
			while (true)
			{
				if (aktionen[0].Command == Commands.ResetData)
					break;
				aktionen.RemoveAt(0);
				if (!aktionen.Any()) break;
			}
		}
		PruefungStartScreen.GetComponent<PruefungScript>().SetPruefungData(_pruefungClass);
		if (!aktionen.Any())
		{
			PruefungStartScreen.GetComponent<PruefungScript>().PruefungData = _pruefungClass;
			GlobalFunctions.TweenWindow(null, PruefungStartScreen);
			_finished = true;
		}
		else
		{
			ResetData();
		}
	}

	int CountRichtig()
	{
		var richtig = 0;
		for (var i = 0; i < 4; i++)
		{
			if (actualAtis.IstRichtig(i, Werte[i].text))
				richtig++;
		}
		return richtig;
	}

	/// <summary>
	/// Colours each field green when right and red when not; only all four right counts as done.
	/// </summary>
	public void Solve()
	{
		audioSource.Stop();
		progress.SetActive(false);
		_waitFor = 0;
		for (var i = 0; i < 4; i++)
		{
			Werte[i].interactable = false;
			Werte[i].GetComponent<Image>().color = actualAtis.IstRichtig(i, Werte[i].text) ? ProgramColors.correctColor : ProgramColors.wrongColor;
		}
		var alleRichtig = CountRichtig() == 4;
		GlobalFunctions.PlaySound(audioSource, alleRichtig ? "correct" : "wrong");
		actualAtis.SetAusgefuehrt(alleRichtig ? 1 : 0);
	}

	public void Stop()
	{
		_playing = 0;
		aktionen.Clear();
		if (audioSource.isPlaying)
			audioSource.Stop();
	}
}
