/*
 * Exercise list screen. Each time it is enabled it rebuilds one prefab row per exercise, marks the
 * row whose nr is stored in PlayerPrefs and restores the saved scroll position. Clicking a row
 * stores the selection and the scroll position, and the start button passes the selected exercise
 * to the instruction window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;


public class MultipleChoiceOptions : MonoBehaviour
{
    private MultipleChoiceData _multipleChoiceData;
    public GameObject UebungPrefab;
    public GameObject UebungContentPanel;
    public ScrollRectEx UebungScrollrect;
    public ToggleGroup UebungToggleGroup;
    public GameObject MultipleChoiceAnleitungWindow;
    private MultipleChoicesClass _selectedUebung;
    public AudioSource audiosource;


    /// <summary>
    /// Key names set in the inspector, so each instance of this screen keeps its own selection and
    /// scroll position.
    /// </summary>
    public string PlayerPrefNameScrollrectPosition;
    public string PlayerPrefNameAusgewaehlt;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnEnable()
    {
        // Old rows are destroyed first so that enabling the screen again does not duplicate the
        // list.
        GlobalFunctions.DestroyChildObjects(UebungContentPanel);

        LoadData();
    }

    private void LoadData()
    {
        var lbaMode = PlayerPrefs.GetInt(PrefNames.LBAMode, PrefNames.LBAModeDefault);
        // The data object is kept between enables, so the XML is parsed only once.
        if (_multipleChoiceData == null)
        {
            _multipleChoiceData = new MultipleChoiceData();
        }
        foreach (var mcc in _multipleChoiceData.Data)
        {
            var toClone = Instantiate(UebungPrefab);
            var ue = toClone.GetComponent<SetUebungContentScript>();
            var pc = new UebungPrefabClass
            {
                toggleGroup = UebungToggleGroup,
                nr = mcc.nr.ToString(),
                beantwortet = mcc.UebungBereitsAusgefuehrt,
                beschreibung = lbaMode == 1 ? mcc.description_en : mcc.description
            };

            // The default of 1 selects exercise 1 when nothing has been stored. If no nr matches,
            // _selectedUebung keeps its earlier value, which is null the first time.
            if (PlayerPrefs.GetInt(PlayerPrefNameAusgewaehlt, 1) == (mcc.nr))
            {
                pc.ausgewaehlt = true;
                _selectedUebung = mcc;
                toClone.GetComponent<Button>().Select();
            }
            else
            {
                pc.ausgewaehlt = false;
            }

            ue.SetData(pc);
            ue.OnUebungClicked += SelectOption;
            toClone.transform.SetParent(UebungContentPanel.transform);
            toClone.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        // The stored vertical position defaults to 1, which is the top of a Unity ScrollRect.
        UebungScrollrect.normalizedPosition = new Vector2(0, PlayerPrefs.GetFloat(PlayerPrefNameScrollrectPosition, 1));
        Debug.Log(UebungScrollrect.normalizedPosition);
    }

    public void SelectOption(UebungPrefabClass mcc)
    {
        // Rows carry nr as a string, so the match compares string forms. If nothing is found, no
        // sound plays and nothing is saved.
        _selectedUebung = _multipleChoiceData.Data.Find(x => x.nr.ToString() == mcc.nr);
        if (_selectedUebung != null)
        {
            GlobalFunctions.PlayClickSound(audiosource);
            Debug.Log("Selected: " + mcc.nr);
            PlayerPrefs.SetFloat(PlayerPrefNameScrollrectPosition, UebungScrollrect.normalizedPosition.y);
            PlayerPrefs.SetInt(PlayerPrefNameAusgewaehlt, _selectedUebung.nr);
            Debug.Log(UebungScrollrect.normalizedPosition);
        }
    }

    public void StartButtonPressed()
    {
        if (_selectedUebung != null && MultipleChoiceAnleitungWindow != null)
        {
            MultipleChoiceAnleitungWindow.GetComponent<MultipleChoiceAnleitung>().data = _selectedUebung;
            GlobalFunctions.TweenWindow(null, MultipleChoiceAnleitungWindow, 0);
        }
    }

    /// <summary>
    /// The random choice is not written to PlayerPrefs, and the exercise starts right away.
    /// </summary>
    public void RandomButtonPressed()
    {
        _selectedUebung = _multipleChoiceData.GetRandomElement();
        StartButtonPressed();
    }
}
