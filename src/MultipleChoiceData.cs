/*
 * Lazily loads multiple choice exercises from the "mctexte" XML resource. Each RECORD becomes a
 * MultipleChoicesClass holding four German and four English answers. The class hands out the whole
 * list, one random exercise, or several distinct random exercises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MultipleChoiceData
{
    private List<MultipleChoicesClass> _multipleChoiceData = new List<MultipleChoicesClass>();

    public List<MultipleChoicesClass> Data
    {
        get
        {
            // An empty list triggers a load. If the resource is missing, the list stays empty and
            // the next access tries again.
            if (!_multipleChoiceData.Any())
            {
                Load();
            }
            return _multipleChoiceData;
        }
    }

    private void Load()
    {
        var loadedObject = Resources.Load("mctexte") as TextAsset;
        if (loadedObject == null)
        {
            return;
        }
        // The byte order mark is removed before parsing. A missing element makes .Value throw, and
        // non-numeric nr or correct values make Convert.ToInt32 throw. Records are not filtered by
        // active, which is true only for the exact text "1".
        var doc = System.Xml.Linq.XDocument.Parse(loadedObject.GetTextWithoutBOM());
        _multipleChoiceData = (from item in doc.Element("RECORDS").Elements("RECORD")
                                 select new MultipleChoicesClass
                                 {
                                     nr = Convert.ToInt32(item.Element("nr").Value),
                                     answer = new[] { item.Element("answer1").Value, item.Element("answer2").Value, item.Element("answer3").Value, item.Element("answer4").Value },
                                     answer_en = new[] { item.Element("answer1_en").Value, item.Element("answer2_en").Value, item.Element("answer3_en").Value, item.Element("answer4_en").Value },
                                     audiofile = item.Element("audiofile").Value,

                                     correct = Convert.ToInt32(item.Element("correct").Value),
                                     active = item.Element("active").Value == "1",
                                     description = item.Element("description").Value,
                                     description_en = item.Element("description_en").Value,
                                     question = item.Element("question").Value,
                                     question_en = item.Element("question_en").Value,
                                     originaltext = item.Element("originaltext").Value,
                                     originaltext_en = item.Element("originaltext_en").Value
                                 }).ToList();
    }

    public MultipleChoicesClass GetRandomElement()
    {
        if (!_multipleChoiceData.Any())
        {
            Load();
        }
        // The integer Random.Range excludes its maximum, so the index runs from 0 to Count − 1. At
        // least one record must be loaded.
        return _multipleChoiceData[UnityEngine.Random.Range(0, _multipleChoiceData.Count())];
    }

    /// <summary>
    /// Picks records with distinct nr values and redraws on a duplicate. countElements must not
    /// exceed the number of distinct nr values, or the do-while loop never ends. Example: 3 picks
    /// from 10 records gives three different exercises.
    /// </summary>
    public MultipleChoicesClass[] GetRandomElements(int countElements)
    {
        if (!_multipleChoiceData.Any())
        {
            Load();
        }
        var resultList = new List<MultipleChoicesClass>();
        for (int i = 0; i < countElements; i++)
        {
            MultipleChoicesClass mcc;
            do
            {
                mcc = _multipleChoiceData[UnityEngine.Random.Range(0, _multipleChoiceData.Count())];
            } while (resultList.Find(x => x.nr == mcc.nr) != null);
            resultList.Add(mcc);
        }
        return resultList.ToArray();
    }
}
