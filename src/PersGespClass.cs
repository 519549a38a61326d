/*
 * One PersGesp exercise, whose result is kept in PlayerPrefs under PrefNames.PersGesp plus nr. The
 * result reads -1 until SetAusgefuehrt saves one.
 */
using UnityEngine;

public class PersGespClass
{
    public int UebungBereitsAusgefuehrt
    {
        get
        {
            return PlayerPrefs.GetInt(PrefNames.PersGesp + nr, -1);
        }
    }

    public void SetAusgefuehrt(int i)
    {
        PlayerPrefs.SetInt(PrefNames.PersGesp + nr, i);
    }

    public int nr { get; set; }
    public string filename { get; set; }
    public string kurzbeschreibung_english { get; set; }
}
