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

/// <summary>
/// The steps a script's action queue can hold.
/// </summary>
public enum Commands
{
    Wait,
    Play,
    Solve,
    Next,
    Shuffle,
    DisplayDescription,
    DisplayQuestionCount,
    ShowAnswers,
    EnableButtons,
    ResetData,
    SetData,
    DisplayText1,
    DisplayText2
}
