/*
 * Describes one term with English and German text and five wrong alternatives per language. Its
 * two answer states are not kept in the object; they are read from and written to PlayerPrefs
 * under a key made of a prefix followed by id, so id must be set before either state is used.
 */
using UnityEngine;

public class FachbegriffeClass
{
    /// <summary>
    /// Part of both PlayerPrefs keys; changing it afterwards points both states at other entries.
    /// </summary>
    public int id
    {
        get;
        set;
    }

    public string englisch
    {
        get;
        set;
    }

    public string deutsch
    {
        get;
        set;
    }

    public string falsch1
    {
        get;
        set;
    }

    public string falsch2
    {
        get;
        set;
    }

    public string falsch3
    {
        get;
        set;
    }

    public string falsch4
    {
        get;
        set;
    }

    public string falsch5
    {
        get;
        set;
    }

    public string wrong1
    {
        get;
        set;
    }

    public string wrong2
    {
        get;
        set;
    }

    public string wrong3
    {
        get;
        set;
    }

    public string wrong4
    {
        get;
        set;
    }

    public string wrong5
    {
        get;
        set;
    }

    // Antwortstatus für das Fachbegriff1, in den PlayerPrefs gespeichert
    public AnswerState answerstate1
    {
        get
        {
            // Stored 1 means Correct and 0 means Wrong; a missing key returns the default -1, and
            // that or any other number yields NotAnsweredYet.
            if (PlayerPrefs.GetInt(PrefNames.Fachbegriffe1 + id, -1) == 1)
            {
                return AnswerState.Correct;
            }
            else if (PlayerPrefs.GetInt(PrefNames.Fachbegriffe1 + id, -1) == 0)
            {
                return AnswerState.Wrong;
            }
            else { return AnswerState.NotAnsweredYet; }
        }

        set
        {
            int i = -1;  // Wert matcht mit "NotAnsweredYet"
            if (value == AnswerState.Correct) { i = 1; }
            if (value == AnswerState.Wrong) { i = 0; }
            // NotAnsweredYet writes -1, which the getter maps back, so all three states
            // round-trip.
            PlayerPrefs.SetInt(PrefNames.Fachbegriffe1 + id, i);
        }
    }

    // Antwortstatus für das Fachbegriff2, in den PlayerPrefs gespeichert
    public AnswerState answerstate2
    {
        get
        {
            // A separate prefix keeps this state independent of answerstate1 for the same id.
            if (PlayerPrefs.GetInt(PrefNames.Fachbegriffe2 + id, -1) == 1)
            {
                return AnswerState.Correct;
            }
            else if (PlayerPrefs.GetInt(PrefNames.Fachbegriffe2 + id, -1) == 0)
            {
                return AnswerState.Wrong;
            }
            else { return AnswerState.NotAnsweredYet; }
        }
        set
        {
            int i = -1;  // Wert matcht mit "NotAnsweredYet"
            if (value == AnswerState.Correct) { i = 1; }
            if (value == AnswerState.Wrong) { i = 0; }
            PlayerPrefs.SetInt(PrefNames.Fachbegriffe2 + id, i);
        }
    }
}
