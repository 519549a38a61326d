    /// <summary>
    /// Plain data holder with a number, the wort string and the antwort string array.
    /// </summary>
    public class NotamDetailsClass
    {
    public int nr { get; set; }
    public string wort { get; set; }
    public string[] antwort { get; set; }
    }
