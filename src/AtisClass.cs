using System;
using UnityEngine;

public class AtisClass
{
    public int UebungBereitsAusgefuehrt
    {
        get
        {
            // Returns -1 until SetAusgefuehrt has stored a value for key "atis_" + nr.
            return PlayerPrefs.GetInt(PrefNames.Atis + nr, -1);
        }
    }

    public void SetAusgefuehrt(int i)
    {
        // Writes the key read by UebungBereitsAusgefuehrt, so nr must already be assigned.
        PlayerPrefs.SetInt(PrefNames.Atis + nr, i);
    }

    /// <summary>
    /// Compares a typed value with the missing value i (0 to 3) trimmed and ignoring case, so
    /// " 1013 " matches "1013".
    /// </summary>
    public bool IstRichtig(int i, string eingabe)
    {
        return string.Equals((eingabe ?? "").Trim(), werte[i].Trim(), StringComparison.OrdinalIgnoreCase);
    }

    public int nr { get; set; }
    public string titel { get; set; }
    /// <summary>
    /// The message with the missing values written as [1] to [4].
    /// </summary>
    public string text { get; set; }
    public string audiofile { get; set; }
    public string[] werte { get; set; }
}
