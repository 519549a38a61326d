/*
 * Bundles licence key, current version, operating system and program id; unset strings stay null,
 * ProgramId zero.
 */
using UnityEngine;

public class CheckProgramUpdatesClass
{
    public string LicenceKey
    {
        get;
        set;
    }
    public string FromVersion
    {
        get;
        set;
    }
    public string OperationSystem
    {
        get;
        set;
    }
    public int ProgramId
    {
        get;
        set;
    }
}
