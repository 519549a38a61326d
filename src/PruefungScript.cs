/*
 * Drives one exam session through its stages: multiple choice, ATIS, NOTAM, personal conversation,
 * then the result screen. Each time PruefungData is assigned, the exam is graded by CheckBestanden
 * and stored by SaveData in the JSON list in PlayerPrefs. Then the status moves to the next stage
 * whose test exists, that stage's instruction screen gets the data, and the screen is remembered
 * in NextScreen. StartButtonPressed then hands NextScreen to GlobalFunctions.TweenWindow.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PruefungScript : MonoBehaviour
{
    public Text Beschreibungtext;
    
    private PruefungClass _pruefungData;

    // RESULT SCREENS
    public GameObject MultipleChoiceAnleitungScreen;
    public GameObject AtisAnleitungScreen;
    public GameObject NotamAnleitungScreen;
    public GameObject PersGespAnleitungScreen;
    public GameObject PruefungResultScreen;

    /// <summary>
    /// Set only by the PruefungData setter, so it stays null until the first assignment.
    /// </summary>
    private GameObject NextScreen;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Stores the exam without grading it or changing its status.
    /// </summary>
    public void SetPruefungData(PruefungClass data)
    {
        _pruefungData = SaveData(data);
    }

    public PruefungClass PruefungData
    {
        set
        {
            _pruefungData = value;
            _pruefungData = CheckBestanden(_pruefungData);
            _pruefungData = SaveData(_pruefungData);

            // The status is raised after SaveData has serialized the exam, so the stored JSON
            // keeps the earlier status until the next save. Status 0 always goes to multiple
            // choice. Later stages are skipped when their test is null: status 1 with atistests
            // null and a notamtest set goes straight to 3. At status 5 or higher nothing changes.
            if (_pruefungData.status == 0)
            {
                Beschreibungtext.text = "Multiple Choice Test";
                _pruefungData.status = 1;
                MultipleChoiceAnleitungScreen.GetComponent<MultipleChoiceAnleitung>().pruefungData = _pruefungData;
                NextScreen = MultipleChoiceAnleitungScreen;
            } else
            if (_pruefungData.status < 2 && _pruefungData.atistests != null)
            {
                Beschreibungtext.text = "ATIS Meldungen";
                _pruefungData.status = 2;
                AtisAnleitungScreen.GetComponent<AtisAnleitung>().pruefungData = _pruefungData;
                NextScreen = AtisAnleitungScreen;
            } else
            if (_pruefungData.status < 3 && _pruefungData.notamtest != null)
            {
                Beschreibungtext.text = "NOTAM Übersetzung";
                _pruefungData.status = 3;
                NotamAnleitungScreen.GetComponent<NotamAnleitung>().pruefungData = _pruefungData;
                NextScreen = NotamAnleitungScreen;
            } else
            if (_pruefungData.status < 4 && _pruefungData.persgesptest != null)
            {
                Beschreibungtext.text = "Persönliches Gespräch";
                _pruefungData.status = 4;
                PersGespAnleitungScreen.GetComponent<PersGespAnleitung>().pruefungData = _pruefungData;
                NextScreen = PersGespAnleitungScreen;
            } else
            if (_pruefungData.status < 5)
            {
                
                Beschreibungtext.text = "Auswertung";
                _pruefungData.status = 5;
                PruefungResultScreen.GetComponent<PruefungResultScript>().ShowResults(_pruefungData);
                NextScreen = PruefungResultScreen;
            }
        }
    }

    /// <summary>
    /// All four results first become nichtdurchgefuert, so a test that is missing or empty keeps
    /// that state.
    /// </summary>
    PruefungClass CheckBestanden(PruefungClass pruefung)
    {
        // Auswertung und erreichte Punkte ermitteln, jeder Test für sich auswerten
        pruefung.mcbestanden = bestandenstatus.nichtdurchgefuert;
        pruefung.atisbestanden = bestandenstatus.nichtdurchgefuert;
        pruefung.notambestanden = bestandenstatus.nichtdurchgefuert;
        pruefung.persgespbestanden = bestandenstatus.nichtdurchgefuert;

        if (pruefung.mctests != null && pruefung.mctests.Any())
        {
            pruefung.mcbestanden = bestandenstatus.nichtbestanden;
            // The pass mark is 6 correct answers in LBA mode and 7 otherwise. For example, 6 of 10
            // in BNetzA mode stays nichtbestanden.
            int mindestanzahl = (pruefung.LBAMode == 1) ? 6 : 7;
            int summe = 0;
            foreach (var item in pruefung.mctests)
            {
                if (item.bestanden == 1)
                    summe++;
            }
            if (summe >= mindestanzahl) pruefung.mcbestanden = bestandenstatus.bestanden;
        }
        if (pruefung.atistests != null && pruefung.atistests.Any())
        {
            pruefung.atisbestanden = bestandenstatus.nichtbestanden;
            int summe = 0;
            foreach (var item in pruefung.atistests)
            {
                if (item.bestanden == 1)
                    summe++;
            }
            // ATIS passes only with at least 2 correct items.
            if (summe >= 2) pruefung.atisbestanden = bestandenstatus.bestanden;
        }

        //NotamTest
        if (pruefung.notamtest != null && pruefung.notamtest.status == pruefungstatus.finished)
        {
            pruefung.notambestanden = (pruefung.notamtest.bestanden == 1) ? bestandenstatus.bestanden : bestandenstatus.nichtbestanden;
        }
        // PersGesp
        if (pruefung.persgesptest != null && pruefung.persgesptest.status == pruefungstatus.finished)
        {
            // A finished personal conversation always counts as passed.
            pruefung.persgespbestanden = bestandenstatus.bestanden;
        }

        return pruefung;
    }

    PruefungClass SaveData(PruefungClass pruefung)
    {
        string daten = PlayerPrefs.GetString(PrefNames.PruefungenData, "");
        List<PruefungClass> data = new List<PruefungClass>();
        if (!string.IsNullOrEmpty(daten))
        {
            data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PruefungClass>>(daten);
            // Replaces any earlier entry with the same nr, and the new state is appended at the
            // end of the list.
            data.Remove(data.Find(x => x.nr == pruefung.nr)); // remove last pruefung data
        }
        data.Add(pruefung); // add new pruefung data
        daten = Newtonsoft.Json.JsonConvert.SerializeObject(data);
        PlayerPrefs.SetString(PrefNames.PruefungenData, daten);
        return pruefung;
    }

    public void StartButtonPressed()
    {
        GlobalFunctions.TweenWindow(null, NextScreen, 0);
    }

}
