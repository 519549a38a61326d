/*
 * Plain container of six settable strings for activating the full program, with no validation or
 * defaults, so any property left unassigned stays null.
 */
using UnityEngine;

// Klasse mit den Daten für die Aktivierung des Vollprogramms
public class ActivateLicenceClass
{
    public string NewLicencekey
    {
        get;
        set;
    }
    public string OldLicencekey
    {
        get;
        set;
    }
    public string Hardwarekey
    {
        get;
        set;
    }
    public string Email
    {
        get;
        set;
    }
    public string OSversion
    {
        get;
        set;
    }
    public string Programversion
    {
        get;
        set;
    }
}
