/*
 * Shows a notam exam result: the English text as one block and the German text laid out word by
 * word in rows, with each $$ token replaced by a result button. Row breaks use character widths
 * measured once. Start builds a hidden row with one text object per character, and Update reads
 * their sizes a frame later and removes the row. SetData clears the old content and flags a
 * rebuild, which Update runs through SetDataInternal once widths exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class NotamDescriptionScript : MonoBehaviour
{
	
	public GameObject ContentPanel;
	public GameObject TextPrefab;
	public GameObject LinePrefab;
	/// <summary>
	/// Width budget for each row; an item that makes the running width reach it starts a new row.
	/// </summary>
	public int MaxContentSize = 500;
	public Text EnglischNotam;
	List<CharSizeClass> charSizes = new List<CharSizeClass>();
	private bool _layoutPending;
	public GameObject ButtonPrefab;
	public GameObject BackPruefungStartScreen;
	private bool _startNow;
	private notampruefungdetails _pruefung;
	private GameObject _backScreen;
	// Use this for initialization
	void Start () 
	{
		if (charSizes.Any() == false)
		{
			CreateChars();
			_layoutPending = true;
		}
	}

    void CreateChars()
    {
	    GameObject newPrefab = Instantiate(LinePrefab);
	    newPrefab.name = "testline";
	    newPrefab.transform.SetParent(ContentPanel.transform);
	    newPrefab.transform.localScale = new Vector3(1, 1, 1);
	    // Covers characters 33 to 122, that is '!' to 'z'; no other character gets a measured
	    // width.
	    for (int i = 33; i < 123; i++)
	    {
		    GameObject newChar = Instantiate(TextPrefab);
		    newChar.name = "char" + i.ToString();
		    newChar.GetComponent<Text>().text = Convert.ToString((char) i);
		    newChar.transform.SetParent(newPrefab.transform);
		    newChar.transform.localScale = new Vector3(1, 1, 1);
	    }
    }

	// Update is called once per frame
	void Update () 
	{
		// Sizes are read in Update from the second frame on, because layout has run only after the
		// first frame; the test row is then removed.
		if (_layoutPending)
			_layoutPending = false;
		else if (charSizes.Any() == false)
		{
			for (int i = 33; i < 123; i++)
			{
				GameObject go = GlobalFunctions.getChildGameObject(ContentPanel, "char"+i.ToString(), true);
				if (go)
				{
					var charSize = new CharSizeClass
					{
						c = (char) i,
						size = go.GetComponent<RectTransform>().sizeDelta
					};
					charSizes.Add(charSize);
				}
			}
			if ( charSizes.Any())
			{
				GameObject go = GlobalFunctions.getChildGameObject(ContentPanel, "testline", true);
				if (go )
				{
					Destroy(go);
				}
			}
		}

		// Building waits for a frame so the children destroyed in SetData are gone first, and for
		// the widths.
		if (_startNow && charSizes.Any())
		{
			SetDataInternal();
		}
	}

	public void SetData(notampruefungdetails pruefung, GameObject backScreen)
	{
		GlobalFunctions.DestroyChildObjects(ContentPanel);
		_backScreen = backScreen;
		_pruefung = pruefung;
		_startNow = true;
	}
	
	public void SetDataInternal()
	{
		_startNow = false;
		Debug.Log("SetDataInternal");
		EnglischNotam.text = _pruefung.pruefung.englisch;
		// Puts each line break at the start of its own token. "A\nB" becomes "A \nB" and splits
		// into "A" and "\nB"; an empty line yields a token that is just the break.
		string str = _pruefung.pruefung.deutsch.Replace("\n", " \n");
		var elements = str.Split(new[]{" "}, StringSplitOptions.RemoveEmptyEntries);
		int lineNr = 0;
		GameObject newLine = Instantiate(LinePrefab);
		lineNr++;
		newLine.name = "Line" + lineNr;
		newLine.transform.SetParent(ContentPanel.transform);
		newLine.transform.localScale = new Vector3(1, 1, 1);
		int dropdownNr = 0;
		int lineSize = 0;
		int dropdownCounter = -1;
		foreach (string t in elements)
		{
			bool done = false;
			var s = t;
			// A bare break token opens a new row holding a single space, which gives an empty
			// line.
			if (s == "\n" || s==" \n")
			{
				newLine = Instantiate(LinePrefab);
				lineNr++;
				newLine.name = "Line" + lineNr;
				newLine.transform.SetParent(ContentPanel.transform);
				newLine.transform.localScale = new Vector3(1, 1, 1);
				lineSize = 0;
				done = true;
				GameObject newWord = Instantiate(TextPrefab);
				newWord.GetComponent<Text>().text = " ";
				newWord.transform.SetParent(newLine.transform);
				newWord.transform.localScale = new Vector3(1, 1, 1);
			}
			// A token that begins with a break opens a new row. The break is then removed, and the
			// token is handled as a word or as $$.
			if (s.StartsWith("\n") || s.StartsWith(" \n"))
			{
				if (!done)
				{
					newLine = Instantiate(LinePrefab);
					lineNr++;
					newLine.name = "Line" + lineNr;
					newLine.transform.SetParent(ContentPanel.transform);
					newLine.transform.localScale = new Vector3(1, 1, 1);
					lineSize = 0;
					s = s.Replace(" \n", "");
					s = s.Replace("\n", "");
				}
			}
			// Each $$ token takes the next answers and correct entries in order, so those lists
			// must cover every $$ token. The rest of the token is not displayed, and the button
			// counts as 250 wide.
			if (s.StartsWith("$$") && done == false)
			{
				++dropdownCounter;
				GameObject newDropDown = Instantiate(ButtonPrefab);
				newDropDown.GetComponent<ResultDropDownButtonScript>().CheckAnswer(_pruefung.answers[dropdownCounter],_pruefung.correct[dropdownCounter]);
				newDropDown.name = "DropDown" + dropdownNr.ToString();
				dropdownNr++;
				lineSize += 250;
				if (lineSize >= MaxContentSize)
				{
					newLine = Instantiate(LinePrefab);
					lineNr++;
					newLine.name = "Line" + lineNr;
					newLine.transform.SetParent(ContentPanel.transform);
					newLine.transform.localScale = new Vector3(1, 1, 1);
					lineSize = 250;

				}
				else
				{
					lineSize += 5;
				}
				newDropDown.transform.SetParent(newLine.transform);
				newDropDown.transform.localScale = new Vector3(1, 1, 1);
				done = true;
			}
			if (done == false)
			{
				GameObject newWord = Instantiate(TextPrefab);
				newWord.GetComponent<Text>().text = s;
				int w = GlobalFunctions.GetSizeOfWord(s,charSizes);
				lineSize += w;
				// Each item that fits adds its width plus 5 for spacing. With MaxContentSize 500
				// and a row at 240, a button gives 490, which fits, so the row is at 495. A word
				// of width 10 then gives 505, so the word opens a new row that starts at 10.
				if (lineSize >= MaxContentSize)
				{
					newLine = Instantiate(LinePrefab);
					lineNr++;
					newLine.name = "Line" + lineNr;
					newLine.transform.SetParent(ContentPanel.transform);
					newLine.transform.localScale = new Vector3(1, 1, 1);
					lineSize = w;
				}
				else
				{
					lineSize += 5;
				}
				newWord.transform.SetParent(newLine.transform);
				newWord.transform.localScale = new Vector3(1, 1, 1);
			}
		}
	}

	public void BackButtonPressed()
	{
		// Returns to the screen that was passed to SetData.
		GlobalFunctions.TweenWindow(null,_backScreen,1);
	}
}
