/// <summary>
/// Plain property bag: ids, English question text, audio file name, order value, type string,
/// main_question_id and a description.
/// </summary>
public class PersGespDetailsClass
{
    public int id { get; set; }
    public int picture_id { get; set; }
    public string question_english { get; set; }
    public string audiofile { get; set; }
    public int orderid { get; set; }
    public string type { get; set; }
    public int main_question_id { get; set; }
    public string description { get; set; }
}
