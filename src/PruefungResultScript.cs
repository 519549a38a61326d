/*
 * Builds a scrollable exam report inside ContentPanel from a PruefungClass, one instantiated row
 * prefab per line. ShowResults first clears the old rows and then writes the sections in a fixed
 * order: general info, multiple choice, ATIS, NOTAM and personal conversation. Plain lines go
 * through Write, colored result lines through WriteColored, and clickable detail rows through the
 * three Write*Row methods. The clickable rows receive the matching description window and this
 * GameObject. ShowResults also sets _update, so the next Update call scrolls the list back to the
 * top.
 */
using UnityEngine;

public class PruefungResultScript : MonoBehaviour
{
    public GameObject ContentPanel;
    public GameObject Line1Prefab;
    public GameObject Line2Prefab;
    public GameObject LineHeaderPrefab;
    public GameObject LineButtonPrefab;
    public GameObject LineButtonPrefab2;
    public GameObject LineButtonPrefab3;
    public UnityEngine.UI.Extensions.ScrollRectEx ResultsScrollrect;
    
    public GameObject MultipleChoiceDescriptionWindow;
    public GameObject AtisDescriptionWindow;
    public GameObject NotamDescriptionWindow;

    /// <summary>
    /// Passed on to every multiple choice row. ShowResults sets it from pc.LBAMode, where 1 means
    /// LBA and any other value means BNetzA.
    /// </summary>
    private bool _LBAMode = true;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// One-shot flag that defers the scroll reset to the frame after ShowResults has added its
    /// rows.
    /// </summary>
    private bool _update = false;
    // Update is called once per frame
    void Update()
    {
        if (_update)
        {
            _update = false;
            // A normalized position of (0, 1) puts the ScrollRect at its top-left, which shows the
            // first row of the report.
            ResultsScrollrect.normalizedPosition = new Vector2(0, 1);
        }
    }

    void ResetData()
    {
        // Removes the rows of a previous report, so calling ShowResults again does not append to
        // the old list.
        GlobalFunctions.DestroyChildObjects(ContentPanel);
    }

    public void ShowResults(PruefungClass pc)
    {
        ResetData();
        // Must be set before the multiple choice rows are written, because WriteMultipleChoiceRow
        // hands this mode to every row.
        _LBAMode = pc.LBAMode == 1;
        Write("Allgemeine Informationen","", true);
        Write("Modus:", pc.LBAMode == 1 ? "LBA" : "BNetzA");

        Write("Multiple Choice Test","", true);
        Write("Testmodus:", pc.LBAMode == 1 ? "8 Fragen, jeweils 3 Antworten in englisch" : "10 Fragen, jeweils 4 Antworten in deutsch");
        // Local tallies for the summary line only. The pass or fail verdict shown below comes from
        // pc.mcbestanden and not from these counts.
        int bestanden = 0;
        int nichtbestanden = 0;
        int i = 0;
        foreach (var item in pc.mctests)
        {
            if (item.bestanden == 1)
                bestanden++;
            else nichtbestanden++;
            i++;
            // Any item whose bestanden is not 1 counts as wrong in the tally, and one with
            // selectedAnswer -1 is labelled "Nicht beantwortet" instead of "Falsch". For example,
            // 8 LBA questions with 6 correct and 1 unanswered give "6 richtige Antworten, 2
            // falsche Antworten".
            WriteMultipleChoiceRow("Frage " + i, item.bestanden == 1 ? "Richtig" : (item.selectedAnswer == -1)? "Nicht beantwortet" : "Falsch", item.bestanden == 1 ? ProgramColors.correctColor : ProgramColors.wrongColor, item);
        }
        Write("Ergebnis:", bestanden + " richtige Antworten, " + nichtbestanden + " falsche Antworten");
        // The three status checks exclude each other, so at most one verdict line is written.
        if (pc.mcbestanden == bestandenstatus.nichtbestanden)
        {
            WriteColored("", "Nicht Bestanden", ProgramColors.wrongColor, true);
        }
        if (pc.mcbestanden == bestandenstatus.bestanden)
        {
            WriteColored("", "Bestanden", ProgramColors.correctColor, true);
        }
        if (pc.mcbestanden == bestandenstatus.nichtdurchgefuert)
        {
            WriteColored("", "Nicht durchgeführt", ProgramColors.grayButtonColor, true);
        }
        Write("");
        Write("ATIS Meldungen: ", pc.atisbestanden == bestandenstatus.nichtdurchgefuert ? "Nicht durchgeführt" : "2 Fragen");

        if (pc.atisbestanden != bestandenstatus.nichtdurchgefuert)
        {

            // The counters are reused for the ATIS questions, and they start again from zero.
            bestanden = 0;
            nichtbestanden = 0;
            i = 0;
            foreach (var item in pc.atistests)
            {
                if (item.bestanden == 1)
                    bestanden++;
                else nichtbestanden++;
                i++;
                WriteAtisRow("Frage " + i, item.bestanden == 1 ? "Richtig" : "Falsch", item.bestanden == 1 ? ProgramColors.correctColor : ProgramColors.wrongColor, item);
            }
            Write("");
            if (pc.atistests != null)
                WriteColored("Ergebnis", pc.atisbestanden == bestandenstatus.bestanden ? "Bestanden" : "Nicht bestanden", pc.atisbestanden == bestandenstatus.bestanden ? ProgramColors.correctColor : ProgramColors.wrongColor);
            Write("");
        }
        Write("NOTAM Übersetzung: ", pc.notambestanden == bestandenstatus.nichtdurchgefuert ? "Nicht durchgeführt" : "1 Übersetzung");
        if (pc.notambestanden != bestandenstatus.nichtdurchgefuert)
        {
            // notambestanden only differs from nichtdurchgefuert when
            // PruefungScript.CheckBestanden found a non-null, finished notamtest, so pc.notamtest
            // is read here only in that case.
            WriteNotamRow("Übersetzung ", pc.notamtest.bestanden == 1 ? "Richtig" : "Falsch", pc.notamtest.bestanden == 1 ? ProgramColors.correctColor : ProgramColors.wrongColor, pc.notamtest);
            WriteColored("Ergebnis", pc.notambestanden == bestandenstatus.bestanden ? "Bestanden" : "Nicht bestanden", pc.notambestanden == bestandenstatus.bestanden ? ProgramColors.correctColor : ProgramColors.wrongColor);
            Write("");
        }
        Write("Persönliches Gespräch: ", pc.persgespbestanden == bestandenstatus.nichtdurchgefuert ? "Nicht durchgeführt" : "1 Persönliches Gespräch");
        if (pc.persgespbestanden != bestandenstatus.nichtdurchgefuert)
        {
            // The personal conversation has no detail row, only its verdict.
            WriteColored("Ergebnis", pc.persgespbestanden == bestandenstatus.bestanden ? "Bestanden" : "Nicht bestanden", pc.persgespbestanden == bestandenstatus.bestanden ? ProgramColors.correctColor : ProgramColors.wrongColor);
        }

        _update = true;
    }

    /// <summary>
    /// Two-column line with white left text and right text in the given color. bold affects only
    /// the right column.
    /// </summary>
    void WriteColored(string text1,string text2, Color32 color, bool bold = false)
    {

        GameObject lineprefab = Instantiate(Line2Prefab);
        lineprefab.GetComponent<Line2Script>().SetContent(text1, text2, ProgramColors.LineWhiteColor, color, FontStyle.Normal, bold ?  FontStyle.Bold : FontStyle.Normal);
        lineprefab.transform.SetParent(ContentPanel.transform);
        // After SetParent keeps the world scale, the local scale is reset to 1 so rows match the
        // panel. Every row writer below does the same.
        lineprefab.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// With an empty or null text2, it writes a single-column line, or a header when bold is set.
    /// Write("") therefore serves as a blank spacer and Write("x", "", true) as a section title. A
    /// non-empty text2 gives a white two-column line.
    /// </summary>
    void Write(string text1, string text2 = null, bool bold = false)
    {
        if (string.IsNullOrEmpty(text2))
        {
            if (bold)
            {
                GameObject lineprefab = Instantiate(LineHeaderPrefab);
                lineprefab.GetComponent<LineHeadlineScript>().SetContent(text1);
                lineprefab.transform.SetParent(ContentPanel.transform);
                lineprefab.transform.localScale = new Vector3(1f, 1f, 1f);
            } else
            {
                GameObject lineprefab = Instantiate(Line1Prefab);
                lineprefab.GetComponent<Line1Script>().SetContent(text1);
                lineprefab.transform.SetParent(ContentPanel.transform);
                lineprefab.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            
        } else
        {
            GameObject lineprefab = Instantiate(Line2Prefab);
            lineprefab.GetComponent<Line2Script>().SetContent(text1, text2, ProgramColors.LineWhiteColor, ProgramColors.LineWhiteColor, FontStyle.Normal,FontStyle.Normal);
            lineprefab.transform.SetParent(ContentPanel.transform);
            lineprefab.transform.localScale = new Vector3(1f, 1f, 1f);
        }
              
    }

    /// <summary>
    /// Clickable multiple choice row. It passes the question data, the description window, this
    /// GameObject and the current _LBAMode to LineButtonScript.
    /// </summary>
    void WriteMultipleChoiceRow(string text1, string text2, Color32 color,mcpruefungdetails data)
    {
        GameObject lineprefab = Instantiate(LineButtonPrefab);
        lineprefab.GetComponent<LineButtonScript>().SetContent(text1, text2, ProgramColors.LineWhiteColor, color, FontStyle.Normal, FontStyle.Normal,data,MultipleChoiceDescriptionWindow,gameObject,_LBAMode);
        lineprefab.transform.SetParent(ContentPanel.transform);
        lineprefab.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Same pattern as WriteMultipleChoiceRow for an ATIS question, using LineButton2Script without
    /// a mode flag.
    /// </summary>
    void WriteAtisRow(string text1, string text2, Color32 color, atispruefungdetails data)
    {
        GameObject lineprefab = Instantiate(LineButtonPrefab2);
        lineprefab.GetComponent<LineButton2Script>().SetContent(text1, text2, ProgramColors.LineWhiteColor, color, FontStyle.Normal, FontStyle.Normal, data, AtisDescriptionWindow, gameObject);
        lineprefab.transform.SetParent(ContentPanel.transform);
        lineprefab.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Same pattern for the NOTAM translation, using LineButton3Script.
    /// </summary>
    void WriteNotamRow(string text1, string text2, Color32 color, notampruefungdetails data)
    {
        GameObject lineprefab = Instantiate(LineButtonPrefab3);
        lineprefab.GetComponent<LineButton3Script>().SetContent(text1, text2, ProgramColors.LineWhiteColor, color, FontStyle.Normal, FontStyle.Normal, data, NotamDescriptionWindow, gameObject);
        lineprefab.transform.SetParent(ContentPanel.transform);
        lineprefab.transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
