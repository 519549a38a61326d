using UnityEngine;

public class MultipleChoicesClass
{
    public int UebungBereitsAusgefuehrt
    {
        get
        {
            // -1 until SetAusgefuehrt has stored a value for key "mc_" + nr.
            return PlayerPrefs.GetInt(PrefNames.MultipleChoice + nr, -1);
        }
    }

    public void SetAusgefuehrt(int i)
    {
        PlayerPrefs.SetInt(PrefNames.MultipleChoice + nr, i);
    }

    public int nr { get; set; }
    /// <summary>
    /// The four German and English answers; correct is one-based.
    /// </summary>
    public string[] answer { get; set; }
    public string[] answer_en { get; set; }
    public int correct { get; set; }
    public bool active { get; set; }
    public string audiofile { get; set; }
    public string description { get; set; }
    public string description_en { get; set; }
    public string question { get; set; }
    public string question_en { get; set; }
    public string originaltext { get; set; }
    public string originaltext_en { get; set; }
}
