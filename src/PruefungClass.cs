using System;

/// <summary>
/// One exam with its parts and their grading; stored as JSON under "PruefungenData".
/// </summary>
public class PruefungClass
{
    public string nr { get; set; }
    public DateTime Pruefungsdatum { get; set; }
    public int LBAMode { get; set; }
    /// <summary>
    /// 0 start, 1 MC, 2 ATIS, 3 NOTAM, 4 oral, 5 results; see PruefungScript.
    /// </summary>
    public int status { get; set; }
    public mcpruefungdetails[] mctests { get; set; }
    public atispruefungdetails[] atistests { get; set; }
    public notampruefungdetails notamtest { get; set; }
    public persgespruefungdetails persgesptest { get; set; }
    public bestandenstatus mcbestanden { get; set; }
    public bestandenstatus atisbestanden { get; set; }
    public bestandenstatus notambestanden { get; set; }
    public bestandenstatus persgespbestanden { get; set; }

    /// <summary>
    /// Line of the exam history, e.g. "24.05.2019 14:30 - LBA".
    /// </summary>
    public string kurzbeschreibung
    {
        get { return Pruefungsdatum.ToString("dd.MM.yyyy HH:mm") + " - " + (LBAMode == 1 ? "LBA" : "BNetzA"); }
    }
}
