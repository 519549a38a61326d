/// <summary>
/// Answer state of a technical term, stored as 1, 0 or -1.
/// </summary>
public enum AnswerState
{
    Correct,
    Wrong,
    NotAnsweredYet
}

public enum pruefungstatus
{
    notstarted,
    started,
    finished
}

/// <summary>
/// Grading of one exam part; nichtdurchgefuert when the part was left out.
/// </summary>
public enum bestandenstatus
{
    bestanden = 0,
    nichtbestanden,
    nichtdurchgefuert
}
