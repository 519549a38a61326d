/// <summary>
/// Result of an update check: whether an update exists, plus a message and a link.
/// </summary>
public class ProgramUpdateResultClass
{
    public UpdateStates Updatestate { get; set; }
    public string UpdateMessage { get; set; }
    public string UpdateLink { get; set; }
}

public enum UpdateStates
{
    NoUpdateAvailable,
    UpdateAvailable
}
