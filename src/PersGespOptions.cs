/*
 * Fills a scrollable list with one entry per picture record, marks the entry whose number is
 * stored in PlayerPrefs, and restores the saved scroll position. Clicking an entry saves its
 * number and the scroll position. Start hands the selected record to the instructions window, and
 * the random button picks a record and starts it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class PersGespOptions : MonoBehaviour
{
    public GameObject UebungPrefab;
    public GameObject UebungContentPanel;

    public ScrollRectEx UebungScrollrect;
    public ToggleGroup UebungToggleGroup;

    public GameObject PersGespAnleitungWindow;

    public AudioSource audiosource;

    public string PlayerPrefNameScrollrectPosition;
    public string PlayerPrefNameAusgewaehlt;

    private PersGespData _persGespData;
    private PersGespClass _selectedUebung;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        // The data object is created once; later enables rebuild the entries from the cached
        // records, so each entry's done flag is read again.
        if (_persGespData == null)
        {
            LoadData();
        }
        else
        {
            RefreshData();
        }
    }

    private void RefreshData()
    {
        // Old entries are removed first so that each enable does not append a second copy of the
        // list.
        GlobalFunctions.DestroyChildObjects(UebungContentPanel.gameObject);
        LoadData();
    }

    private void LoadData()
    {
        if (_persGespData == null)
        {
            _persGespData = new PersGespData();
        }

        foreach (var e in _persGespData.Data)
        {
            var newObj = Instantiate(UebungPrefab);
            var suc = newObj.GetComponent<SetUebungContentScript>();
            var uc = new UebungPrefabClass
            {
                toggleGroup = UebungToggleGroup,
                nr = e.nr.ToString(),
                beantwortet = e.UebungBereitsAusgefuehrt,
                beschreibung = e.kurzbeschreibung_english
            };
            // With nothing saved the default is 1, so record number 1 starts selected; if no
            // record matches, _selectedUebung keeps its earlier value.
            if (PlayerPrefs.GetInt(PlayerPrefNameAusgewaehlt, 1) == e.nr)
            {
                uc.ausgewaehlt = true;
                _selectedUebung = e;
                newObj.GetComponent<Button>().Select();
            }
            else
            {
                uc.ausgewaehlt = false;
            }
            suc.SetData(uc);
            // Clicks come back through SelectOption with this entry's data.
            suc.OnUebungClicked += SelectOption;
            newObj.transform.SetParent(UebungContentPanel.transform);
            newObj.transform.localScale = new Vector3(1, 1, 1);
        }
        
        // A y of 1 is the top of a ScrollRect, and it is also the default when no position was
        // saved.
        UebungScrollrect.normalizedPosition = new Vector2(0, PlayerPrefs.GetFloat(PlayerPrefNameScrollrectPosition, 1));

        Debug.Log(UebungScrollrect.normalizedPosition);

        
    }

    public void SelectOption(UebungPrefabClass mcc)
    {
        // Records are matched by comparing nr as text with the entry's string nr.
        _selectedUebung = _persGespData.Data.Find(x => x.nr.ToString() == mcc.nr);
        if (_selectedUebung != null)
        {
            GlobalFunctions.PlayClickSound(audiosource);
            Debug.Log("Selected: " + mcc.nr);
            // Saved on every click, so the list reopens at the same place with the same entry
            // selected.
            PlayerPrefs.SetFloat(PlayerPrefNameScrollrectPosition, UebungScrollrect.normalizedPosition.y);
            PlayerPrefs.SetInt(PlayerPrefNameAusgewaehlt, _selectedUebung.nr);
            Debug.Log(UebungScrollrect.normalizedPosition);
        }
    }

    public void StartButtonPressed()
    {
        if (_selectedUebung != null && PersGespAnleitungWindow != null)
        {
            PersGespAnleitungWindow.GetComponent<PersGespAnleitung>().data = _selectedUebung;
            GlobalFunctions.TweenWindow(null, PersGespAnleitungWindow);
        }
    }

    public void RandomButtonPressed()
    {
        // The random pick is not written to PlayerPrefs, so the stored selection stays as it was.
        _selectedUebung = _persGespData.GetRandomElement();
        StartButtonPressed();
    }
}
