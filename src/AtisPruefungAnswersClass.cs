/// <summary>
/// The four values typed in an ATIS exam message; empty until the message is finished.
/// </summary>
public class AtisPruefungAnswersClass
{
    public string[] werte { get; set; } = { "", "", "", "" };
}
