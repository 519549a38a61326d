using UnityEngine;

/// <summary>
/// One queued command with a text argument and a whole-number argument.
/// </summary>
public class AktionenClass
{
    public Commands Command
    {
        get;
        set;
    }
    public string Parameter1
    {
        get;
        set;
    }
    public int Parameter2
    {
        get;
        set;
    }
}
