/*
 * Loads picture records (picture_id, filename, description_english) from the XML resource
 * "pictures" on first use and returns either the whole list or one random entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public class PersGespData
{
    
    public List<PersGespClass> Data
    {
        get
        {
            // If the resource is missing, the list stays empty and every access tries to load
            // again.
            if (!_persGespData.Any())
            {
                Load();
            }

            return _persGespData;
        }
    }

    private List<PersGespClass> _persGespData = new List<PersGespClass>();

    private void Load()
    {
        var persGespAsset = Resources.Load("pictures") as TextAsset;
        if (persGespAsset == null)
        {
            return;
        }

        var doc = XDocument.Parse(persGespAsset.GetTextWithoutBOM());
        _persGespData = doc.Element("RECORDS").Elements("RECORD").Select(item =>
            {
                return new PersGespClass
                {
                    nr = Convert.ToInt32(item.Element("picture_id").Value),
                    filename = item.Element("filename").Value,
                    kurzbeschreibung_english = item.Element("description_english").Value
                };
            }
        ).ToList();
    }

    public PersGespClass GetRandomElement()
    {
        if (!_persGespData.Any())
        {
            Load();
        }

        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Count-1.
        return _persGespData[UnityEngine.Random.Range(0, _persGespData.Count())];
    }
}
