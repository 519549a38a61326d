/*
 * Shows the instructions for a new exam and builds the exam when Start is pressed. OnEnable reads
 * the mode stored in TempLBAMode and composes a German description of each enabled part;
 * StartButtonPressed then assembles a PruefungClass with randomly drawn content for the same parts
 * and passes it to the start screen. The data sources are created lazily and kept on the
 * component, and each Get method fills one part of the exam object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PruefungAnleitungScript : MonoBehaviour
{
    public GameObject PruefungStartScreen;
    private MultipleChoiceData _multipleChoiceData;
    private AtisData _atisData;
    private NotamData _notamData;
    private PersGespData _persGespData;
    /// <summary>
    /// 1 selects the LBA settings, any other value the BNetzA settings.
    /// </summary>
    private int _lbaMode;
    public Text DescriptionText;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void OnEnable()
    {
        // Read on every enable, so the mode chosen just before this window opens is used; defaults
        // to 0, the BNetzA settings.
        _lbaMode = PlayerPrefs.GetInt(PrefNames.TempLBAMode, 0);
        SetTexts();
    }

    private void SetTexts()
    {
        string pruefungstext =
            "<b>Multiple Choice Test</b>\n\n" +
            "Sie absolvieren eine Prüfung nach {3}-Modus. \n\n" +
            "Dies bedeutet, dass Sie zuerst {0} englische Texte vorgespielt bekommen und dazu jeweils {1} dazu passende Antworten in {2} Sprache angezeigt werden.\n" +
            "Alle Texte werden 2 mal abgespielt. Sie haben für die Beantwortung jeweils 30 Sekunden Zeit.\n\n" +
            "Sie dürfen maximal 2 Antworten falsch beantworten.\n\n\n";

        // Only the multiple-choice block is formatted, before the other parts are appended.
        // Example: mode 1 gives 8 texts, 3 answers, English, LBA; mode 0 gives 10, 4, German,
        // BNetzA, matching the count GetMCTests draws.
        pruefungstext = string.Format(pruefungstext, _lbaMode ==1 ? "8" : "10", _lbaMode == 1 ? "3" : "4", _lbaMode == 1? "englischer" : "deutscher", _lbaMode == 1 ? "LBA" : "BNetzA");

        // These defaults (ATIS and NOTAM on, personal conversation off) match those in
        // StartButtonPressed, so the text describes the parts that get assembled.
        if (PlayerPrefs.GetInt(PrefNames.PruefungAtis, 1) == 1)
        {
            pruefungstext += 
                "<b>ATIS Meldungen</b>\n\n"+
                "Es werden Ihnen 2 ATIS Meldungen vorgespielt. Auf dem Bildschirm sehen Sie die gleiche ATIS Meldung, bei welcher 4 Werte fehlen. Ergänzen Sie diese Werte mit den Werten aus der Ansage.\n\n\n";
        }

        if (PlayerPrefs.GetInt(PrefNames.PruefungNotam, 1) == 1)
        {
            pruefungstext +=
                "<b>NOTAM Übersetzung</b>\n\n" +
                "Danach wird Ihnen noch ein NOTAM angezeigt, welches Sie übersetzen müssen. Dazu sehen Sie in der oberen Häfte ein englisches NOTAM und in der unteren Häfte die deutsche Übersetzung, bei der verschiedene Wörter noch nicht übersetzt sind. Wählen Sie das passende Wort aus. Sie haben für die Beantwortung maximal 5 Minuten Zeit.\n\n" +
                "Die dürfen maximal 4 Antworten falsch beantworten.\n\n\n";
        }

        if (PlayerPrefs.GetInt(PrefNames.PruefungPersGesp, 0) == 1)
        {
            pruefungstext +=
                "<b>Persönliches Gespräch</b>\n\n" +
                "Das persönliche Gespräch wird in drei Teile unterteilt.\n\n" +
                "Zunächst stellen Sie sich kurz vor und beantworten Fragen zu Ihrer Person und Ihrer bisherigen Erfahrung in der Luftfahrt.\n\n" +
                "Im nachfolgenden Teil wird Ihnen ein Bild vorgelegt, welches Sie beschreiben sollen. Im letzten Teil werden Ihnen Fragen zu speziellen Luftfahrtthemen gestellt, hier sollen Sie Ihre persönliche Meinung äußern. " +
                "Je nach Art der Prüfung (Erstprüfung/Verlängerungsprüfung)  und der geprüften Stufe umfasst dieser Prüfungsteil zwischen 10 und 20 Minuten.\n\n" +
                "Beantworten Sie diese Fragen für sich selbst (in englisch) und versuchen Sie auf jede Frage eine gute, passende Antwort zu finden.";
        }

        DescriptionText.text = pruefungstext;
    }

    public void StartButtonPressed()
    {
        // Each data source is created once per component and reused for later exams.
        if (_multipleChoiceData == null)
        {
            _multipleChoiceData = new MultipleChoiceData();
        }

        if (_atisData == null)
        {
            _atisData = new AtisData();
        }

        if (_notamData == null)
        {
            _notamData = new NotamData();
        }

        if (_persGespData == null)
        {
            _persGespData = new PersGespData();
        }

        // The GUID nr identifies the exam later, for instance when the options list finds the
        // selected entry, and Pruefungsdatum orders that list.
        PruefungClass pruefung = new PruefungClass()
        {
            LBAMode = _lbaMode,
            Pruefungsdatum = DateTime.Now,
            status = (int)pruefungstatus.notstarted,
            nr = Guid.NewGuid().ToString()
        };

        // The multiple-choice part is always included; the other parts depend on preferences.
        pruefung = GetMCTests(pruefung);

        if (PlayerPrefs.GetInt(PrefNames.PruefungAtis, 1) == 1)
        {
            pruefung = GetAtisTests(pruefung);
        }

        if (PlayerPrefs.GetInt(PrefNames.PruefungNotam, 1) == 1)
        {
            pruefung = GetNotam(pruefung);
        }

        if (PlayerPrefs.GetInt(PrefNames.PruefungPersGesp, 0) == 1)
        {
            pruefung = GetPersGesp(pruefung);
        }

        PruefungStartScreen.GetComponent<PruefungScript>().PruefungData = pruefung;
        GlobalFunctions.TweenWindow(null, PruefungStartScreen);
    }

    private PruefungClass GetMCTests(PruefungClass pc)
    {
        // 8 questions in LBA mode, 10 otherwise; each starts as notstarted with bestanden 0.
        var questions = _multipleChoiceData.GetRandomElements(_lbaMode == 1 ? 8 : 10);
        List<mcpruefungdetails> tmp = new List<mcpruefungdetails>();
        foreach (var t in questions)
        {
            mcpruefungdetails m = new mcpruefungdetails()
            {
                status = pruefungstatus.notstarted,
                bestanden = 0,
                pruefung = t,
            };
            tmp.Add(m);
        }
        // Mutates and returns the same object, so reassigning it in the caller keeps the same
        // exam.
        pc.mctests = tmp.ToArray();
        return pc;
    }

    private PruefungClass GetAtisTests(PruefungClass pc)
    {
        // Always two ATIS messages.
        var messages = _atisData.GetRandomElements(2);
        List<atispruefungdetails> tmp = new List<atispruefungdetails>();
        foreach (var t in messages)
        {
            atispruefungdetails m = new atispruefungdetails()
            {
                status = pruefungstatus.notstarted,
                bestanden = 0,
                pruefung = t,
            };
            tmp.Add(m);
        }
        pc.atistests = tmp.ToArray();
        return pc;
    }

    private PruefungClass GetNotam(PruefungClass pc)
    {
        // One NOTAM per exam.
        var notam = _notamData.GetRandomElement();
        notampruefungdetails m = new notampruefungdetails()
        {
            status = pruefungstatus.notstarted,
            bestanden = 0,
            pruefung = notam,
        };
        pc.notamtest = m;
        return pc;
    }

    private PruefungClass GetPersGesp(PruefungClass pc)
    {
        var picture = _persGespData.GetRandomElement();
        // Only the status is set here; no bestanden value.
        persgespruefungdetails m = new persgespruefungdetails()
        {
            status = pruefungstatus.notstarted,
            pruefung = picture,
        };
        pc.persgesptest = m;
        return pc;
    }
}
