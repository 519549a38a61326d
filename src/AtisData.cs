/*
 * Builds the list of ATIS exercises from the XML text resource "atis", parsing it on first use
 * into AtisClass objects. The data is parsed when Data or one of the random getters is first read.
 * If the resource is missing, the list stays empty and loading is tried again on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Linq;

public class AtisData
{
	private List<AtisClass> _atisData = new List<AtisClass>();

	public List<AtisClass> Data
	{
		get
		{
			// An empty list triggers a reload, so a missing resource or a file with no RECORD
			// elements is re-read on every access.
			if(_atisData.Any() == false)
				Load();
			return _atisData;
		}
	}

	private void Load()
	{
		var textFile = Resources.Load("atis") as TextAsset;
		if (textFile == null) return;

		var doc = XDocument.Parse(GlobalFunctions.GetTextWithoutBOM(textFile));
		// Each RECORD needs nr, titel, text, audiofile and wert1 to wert4; wert1 fills [1] in the
		// text.
		_atisData = doc.Element("RECORDS").Elements("RECORD")
			.Select(item => new AtisClass
			{
				nr = Convert.ToInt32(item.Element("nr").Value),
				titel = item.Element("titel").Value,
				text = item.Element("text").Value,
				audiofile = item.Element("audiofile").Value,
				werte = new[] { item.Element("wert1").Value, item.Element("wert2").Value, item.Element("wert3").Value, item.Element("wert4").Value }
			}).ToList();
	}

	public AtisClass GetRandomElement()
	{
		if(_atisData.Any() == false)
			Load();
		// The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
		// Count - 1.
		return _atisData[UnityEngine.Random.Range(0, _atisData.Count())];
	}

	/// <summary>
	/// Draws different records; asking for more than there are never returns.
	/// </summary>
	public AtisClass[] GetRandomElements(int countElements)
	{
		if(_atisData.Any() == false)
			Load();
		var resultList = new List<AtisClass>();
		for (int i = 0; i < countElements; i++)
		{
			AtisClass ac;
			do
			{
				ac = _atisData[UnityEngine.Random.Range(0, _atisData.Count())];
			} while (resultList.Find(x => x.nr == ac.nr) != null);
			resultList.Add(ac);
		}
		return resultList.ToArray();
	}
}
