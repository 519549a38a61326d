    public class atispruefungdetails
    {
    public AtisClass pruefung { get; set; }
    public int bestanden { get; set; }
    public pruefungstatus status { get; set; }
    /// <summary>
    /// Initialized inline so answers is never null on a freshly created instance.
    /// </summary>
    public AtisPruefungAnswersClass answers = new AtisPruefungAnswersClass();
    }

/// <summary>
/// NOTAM exam result; countRight and countWrong are kept separately from the answers array.
/// </summary>
public class notampruefungdetails
{
    public NotamClass pruefung { get; set; }
    public int bestanden { get; set; }
    public pruefungstatus status { get; set; }
    public string[] answers { get; set; }
    public string[] correct { get; set; }
    public int countWrong { get; set; }
    public int countRight { get; set; }
}

/// <summary>
/// Picture exam details carry only the exercise and its status.
/// </summary>
public class persgespruefungdetails
{
    public PersGespClass pruefung { get; set; }
    public pruefungstatus status { get; set; }
}

/// <summary>
/// Multiple choice exam question; ox and correctRandomPosition keep the shuffled order for the review.
/// </summary>
public class mcpruefungdetails
{
    public MultipleChoicesClass pruefung { get; set; }
    public int bestanden { get; set; }
    public pruefungstatus status { get; set; }
    /// <summary>
    /// On-screen position of the pressed answer, -1 until one is pressed.
    /// </summary>
    public int selectedAnswer = -1;
    public int[] ox { get; set; }
    public int correctRandomPosition { get; set; }
}
