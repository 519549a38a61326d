/*
 * Lists saved exams and opens either the instructions for a new exam or the results of a selected
 * one. On every enable the list panel is emptied and rebuilt from the JSON in PlayerPrefs, newest
 * first, with one prefab row per exam wired to SelectOption. A click selects the matching exam by
 * nr, and the results button passes that selection to the results window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class PruefungenOptionsScript : MonoBehaviour
{
    private List<PruefungClass> _pruefungData;

    public GameObject UebungPrefab;
    public GameObject UebungContentPanel;
    public ScrollRect UebungScrollrect;
    public ToggleGroup UebungToggleGroup;
    public GameObject PruefungAnleitungWindow;
    public GameObject PruefungResultWindow;
    private PruefungClass _selectedUebung;
    public AudioSource audiosource;
    public GameObject ResultsButton;
    public Text AlternativeText;
    public string PlayerPrefNameScrollrectPosition;
    public string PlayerPrefNameAusgewaehlt;
    /// <summary>
    /// Set after building so Update scrolls to the top once more on the following frame.
    /// </summary>
    private bool _update;

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {
        if (_update)
        {
            _update = false;
            UebungScrollrect.normalizedPosition = new Vector2(0f, 1f);
        }
    }

    void OnEnable()
    {
        // Rebuilt from scratch on each enable, so newly saved exams appear.
        GlobalFunctions.DestroyChildObjects(UebungContentPanel);
        LoadData();
    }

    private void LoadData()
    {
        var hasEntry = false;
        AlternativeText.text = "";
        ResultsButton.SetActive(true);
        // An empty or absent value means no exams are stored and the message below is shown.
        string daten = PlayerPrefs.GetString(PrefNames.PruefungenData, "");
        if (!string.IsNullOrEmpty(daten))
        {
            _pruefungData = JsonConvert.DeserializeObject<List<PruefungClass>>(daten);
            Debug.Log(_pruefungData.Count());
            foreach (var item in _pruefungData.OrderByDescending(x => x.Pruefungsdatum))
            {
                hasEntry = true;
                var go = Instantiate(UebungPrefab);
                var mcsc = go.GetComponent<SetUebungContentScript>();
                int beantwortet = 1;
                // 1 unless at least one part is nichtbestanden; for example, passed multiple
                // choice but failed ATIS gives 0.
                if( item.atisbestanden == bestandenstatus.nichtbestanden ||
                    item.mcbestanden == bestandenstatus.nichtbestanden ||
                    item.notambestanden == bestandenstatus.nichtbestanden ||
                    item.persgespbestanden == bestandenstatus.nichtbestanden)
                {
                    beantwortet = 0;
                }
                var pd = new UebungPrefabClass();
                pd.toggleGroup = UebungToggleGroup;
                pd.nr = item.nr;
                pd.beantwortet = beantwortet;
                pd.beschreibung = item.kurzbeschreibung;
                pd.ausgewaehlt = false;
                mcsc.SetData(pd);
                mcsc.OnUebungClicked += SelectOption;
                go.transform.SetParent(UebungContentPanel.transform);
                // SetParent keeps the world transform by default, so the local scale is reset to 1
                // after parenting under the panel.
                go.transform.localScale = new Vector3(1,1,1);
            }
            UebungScrollrect.normalizedPosition = new Vector2(0f, 1f);
            _update = true;
        }

        if (hasEntry == false)
        {
            ResultsButton.SetActive(false);
            AlternativeText.text = "Es wurden noch keine Prüfungen durchgeführt";
        }
    }

    public void SelectOption(UebungPrefabClass mcc)
    {
        // If no exam matches, the selection becomes null and no click sound plays.
        _selectedUebung = _pruefungData.Find(x => x.nr == mcc.nr);
        if (_selectedUebung != null)
        {
            GlobalFunctions.PlayClickSound(audiosource);
            Debug.Log("Selected: " + mcc.nr);
            Debug.Log(UebungScrollrect.normalizedPosition);
        }
    }

    public void StartButtonPressed()
    {
        if (PruefungAnleitungWindow != null)
        {
            GlobalFunctions.TweenWindow(null, PruefungAnleitungWindow);
        }
    }

    public void ResultButtonPressed()
    {
        if (PruefungResultWindow != null)
        {
            PruefungResultWindow.GetComponent<PruefungResultScript>().ShowResults(_selectedUebung);
            GlobalFunctions.TweenWindow(null, PruefungResultWindow);
        }
    }
}
