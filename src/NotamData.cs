/*
 * Reads the notam list from the XML text resource notams on first access and serves it whole or as
 * one random entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Linq;

public class NotamData
{
	private List<NotamClass> _notamData = new List<NotamClass>();

	public List<NotamClass> Data
	{
		get
		{
			if(_notamData.Any() == false)
				Load();
			return _notamData;
		}
	}

	/// <summary>
	/// Each RECORD needs nr, deutsch, englisch and titel elements, and nr must be numeric. If the
	/// resource is missing, the list stays empty and the next access tries again.
	/// </summary>
	private void Load()
	{
        
		var textFile = Resources.Load("notams") as TextAsset;
		if (textFile == null) return;
		
		var  doc = XDocument.Parse(GlobalFunctions.GetTextWithoutBOM(textFile));
		_notamData = doc.Element("RECORDS").Elements("RECORD")
			.Select(item => new NotamClass
			{
				nr =Convert.ToInt32(item.Element("nr").Value), 
				deutsch =item.Element("deutsch").Value, 
				englisch = item.Element("englisch").Value, 
				kurzbeschreibung = item.Element("titel").Value,

			}).ToList();
	}

	public NotamClass GetRandomElement()
	{
		if(_notamData.Any() == false)
			Load();
		return _notamData[UnityEngine.Random.Range(0, _notamData.Count())];
	}
}
