/*
 * Fills a scroll list with one entry per ATIS exercise each time the window is enabled, and marks
 * the exercise saved under PlayerPrefNameAusgewaehlt as selected. Clicking an entry saves it and
 * the scroll position, so the next enable restores both. Start hands the selected exercise to the
 * AtisAnleitung window and switches to it.
 */
using UnityEngine.UI;

using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class AtisOptions : MonoBehaviour
{
	private AtisData _atisData;
	public GameObject UebungPrefab;
	public GameObject UebungContentPanel;
	public ScrollRectEx UebungScrollrect;
	public ToggleGroup UebungToggleGroup;
	public GameObject AtisAnleitungWindow;
	private AtisClass _selectedUebung;
	public AudioSource audiosource;
	public string PlayerPrefNameScrollrectPosition;
	public string PlayerPrefNameAusgewaehlt;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnEnable()
	{
		// Removes the entries built on the previous enable; without this they would pile up.
		GlobalFunctions.DestroyChildObjects(UebungContentPanel);
		LoadData();
	}

	void LoadData()
	{
		// Kept across enables, so the XML is parsed only once.
		if (_atisData == null)
		{
			_atisData = new AtisData();
		}

		foreach (var md in _atisData.Data)
		{
			var newObj = Instantiate(UebungPrefab);
			var suc = newObj.GetComponent<SetUebungContentScript>();
			// beantwortet is -1 for an exercise never finished, otherwise the 0 or 1 stored by
			// AtisClass.SetAusgefuehrt.
			var uc = new UebungPrefabClass {toggleGroup = UebungToggleGroup,nr = md.nr.ToString(),beantwortet = md.UebungBereitsAusgefuehrt,beschreibung = md.titel};
			// With nothing stored, the default 1 preselects the exercise with nr 1.
			if (PlayerPrefs.GetInt(PlayerPrefNameAusgewaehlt,1) == md.nr)
			{
				uc.ausgewaehlt = true;
				_selectedUebung = md;
				newObj.GetComponent<Button>().Select();
			}
			else
			{
				uc.ausgewaehlt = false;
			}

			suc.SetData(uc);
			suc.OnUebungClicked += SelectOption;
			newObj.transform.SetParent(UebungContentPanel.transform);
			// SetParent keeps the world scale by default, so the local scale is set back to 1 to
			// match the panel.
			newObj.transform.localScale = new Vector3(1, 1, 1);
		}
		// The default 1 is the top of the list.
		UebungScrollrect.normalizedPosition = new Vector2(0, PlayerPrefs.GetFloat(PlayerPrefNameScrollrectPosition, 1));
	}

	public void SelectOption(UebungPrefabClass mcc)
	{
		// The entry carries nr as a string, so it is compared with the text form. With no match
		// _selectedUebung becomes null, and StartButtonPressed then does nothing.
		_selectedUebung = _atisData.Data.Find(x => x.nr.ToString() == mcc.nr);
		if (_selectedUebung != null)
		{
			GlobalFunctions.PlayClickSound(audiosource);
			Debug.Log("Selected: " + mcc.nr);
			// The position is saved at click time, so the list reopens where the user last picked.
			PlayerPrefs.SetFloat(PlayerPrefNameScrollrectPosition, UebungScrollrect.normalizedPosition.y);
			PlayerPrefs.SetInt(PlayerPrefNameAusgewaehlt,_selectedUebung.nr);
			Debug.Log(UebungScrollrect.normalizedPosition);
		}
	}

	public void StartButtonPressed()
	{
		if (_selectedUebung != null && AtisAnleitungWindow != null)
		{
			AtisAnleitungWindow.GetComponent<AtisAnleitung>().data = _selectedUebung;
			GlobalFunctions.TweenWindow(null,AtisAnleitungWindow);
		}
	}

	public void RandomButtonPressed()
	{
		// Loads the data itself if needed, but _atisData exists only after OnEnable.
		_selectedUebung = _atisData.GetRandomElement();
		StartButtonPressed();
	}
}
