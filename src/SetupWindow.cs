/*
 * Settings window that copies stored PlayerPrefs values into its toggles each time it is enabled
 * and writes the toggles back in SaveData. Two buttons open the shared question box, and its yes
 * listener deletes either the stored exercise progress or the stored exam list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SetupWindow : MonoBehaviour
{

    public Toggle PersGespShowEnglischDescription;

    public Toggle PersGespAskForCommonQuestions;

    public Toggle MultipleChoiceLBAMode;

    public Toggle MultipleChoiceBNetzAMode;

    public Toggle PruefungAtis;

    public Toggle PruefungNotam;

    public Toggle PruefungPersGesp;

    public GameObject QuestionBox;

    public GameObject ErklaerungBox;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// While true, SaveData does nothing, so setting isOn during LoadData cannot write back a mix
    /// of old and new values.
    /// </summary>
    private bool _isLoading = false;

    void OnEnable()
    {
        LoadData();
    }

    void LoadData()
    {
        _isLoading = true;
        int lbamode = PlayerPrefs.GetInt(PrefNames.LBAMode, PrefNames.LBAModeDefault);
        // Only the LBA state is stored, and the BNetzA toggle is always loaded as its opposite.
        MultipleChoiceLBAMode.isOn = lbamode == 1;
        MultipleChoiceBNetzAMode.isOn = lbamode != 1;
        PersGespShowEnglischDescription.isOn = PlayerPrefs.GetInt(PrefNames.PersGespShowEnglishText, 1) == 1;
        PersGespAskForCommonQuestions.isOn = PlayerPrefs.GetInt(PrefNames.PersGespAskCommonQuestions, 1) == 1;
        PruefungAtis.isOn = PlayerPrefs.GetInt(PrefNames.PruefungAtis, 1) == 1;
        PruefungNotam.isOn = PlayerPrefs.GetInt(PrefNames.PruefungNotam, 1) == 1;
        // Unlike the other settings, the personal conversation exam part is off when no value is
        // stored.
        PruefungPersGesp.isOn = PlayerPrefs.GetInt(PrefNames.PruefungPersGesp, 0) == 1;
        _isLoading = false;
    }

    public void SaveData()
    {
        if (!_isLoading)
        {
            Debug.Log("Save Playerprefs");
            PlayerPrefs.SetInt(PrefNames.LBAMode, MultipleChoiceLBAMode.isOn ? 1 : 0);
            PlayerPrefs.SetInt(PrefNames.PersGespShowEnglishText, PersGespShowEnglischDescription.isOn ? 1 : 0);
            PlayerPrefs.SetInt(PrefNames.PersGespAskCommonQuestions, PersGespAskForCommonQuestions.isOn ? 1 : 0);
            PlayerPrefs.SetInt(PrefNames.PruefungAtis, PruefungAtis.isOn ? 1 : 0);
            PlayerPrefs.SetInt(PrefNames.PruefungNotam, PruefungNotam.isOn ? 1 : 0);
            PlayerPrefs.SetInt(PrefNames.PruefungPersGesp, PruefungPersGesp.isOn ? 1 : 0);
        }
    }

    public void ResetLessions()
    {
        QuestionBox.GetComponent<QuestionBoxScript>().SetText("Möchten Sie alle Übungen zurücksetzen? Dieser Vorgang kann nicht rückgängig gemacht werden.");
        // SetText activates the box through SetActive, which removes all listeners first, so the
        // listener has to be added after SetText.
        QuestionBox.GetComponent<QuestionBoxScript>().YesButtonClickedEvent.AddListener(DeleteLessons);
    }

    public void ResetLessions2()
    {
        QuestionBox.GetComponent<QuestionBoxScript>().SetText("Möchten Sie alle bisher absolvierten Prüfungen löschen? Dieser Vorgang kann nicht rückgängig gemacht werden.");
        QuestionBox.GetComponent<QuestionBoxScript>().YesButtonClickedEvent.AddListener(DeleteLessons2);
    }

    public void ShowHelpModus()
    {
        ErklaerungBox.SetActive(true);
    }

    public void DeleteLessons()
    {

        Debug.Log("Delete Lessons");
        // Deletes the keys made of each of the six prefixes plus an index from 0 to 199, which is
        // 1200 keys in total.
        for (int i = 0; i < 200; i++)
        {
            PlayerPrefs.DeleteKey(PrefNames.Atis + i);
            PlayerPrefs.DeleteKey(PrefNames.Notam + i);
            PlayerPrefs.DeleteKey(PrefNames.MultipleChoice + i);
            PlayerPrefs.DeleteKey(PrefNames.PersGesp + i);
            PlayerPrefs.DeleteKey(PrefNames.Fachbegriffe1 + i);
            PlayerPrefs.DeleteKey(PrefNames.Fachbegriffe2 + i);
        }

    }

    public void DeleteLessons2()
    {

        Debug.Log("Delete Lessons2");
        // Removes the whole exam list that PruefungScript.SaveData keeps under this key.
        PlayerPrefs.DeleteKey(PrefNames.PruefungenData);

    }


}
