/*
 * One NOTAM exercise, whose result is stored in PlayerPrefs under PrefNames.Notam plus nr. The
 * result reads -1 until a value is set.
 */
using UnityEngine;

    public class NotamClass
    {
    public int UebungBereitsAusgefuehrt
    {
        get
        {
            return PlayerPrefs.GetInt(PrefNames.Notam + nr, -1);
        }
    }

    public void SetAusgefuehrt(int i)
    {
        PlayerPrefs.SetInt(PrefNames.Notam + nr, i);
    }

    public int nr { get; set; }
    public string englisch { get; set; }
    public string deutsch { get; set; }
    public string kurzbeschreibung { get; set; }
}
