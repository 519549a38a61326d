/*
 * Fills one exercise list entry from a UebungPrefabClass: the description, its toggle group and
 * selection, and an icon for the answer state. A click forwards the stored data to OnUebungClicked
 * subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetUebungContentScript : MonoBehaviour
{
    public Button SelectButton;
    public Text Beschreibungstext;
    public Image Beantwortet;
    public Toggle Ausgewaehlt;

    private UebungPrefabClass _data;

    public delegate void UebungClicked(UebungPrefabClass data);
    public event UebungClicked OnUebungClicked;

    public Sprite CorrectAnswered;
    public Sprite WrongAnswered;
    public Sprite NotAnswered;
    public Color32 NotAnsweredColor;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ButtonPressed()
    {
        Debug.Log(_data.nr);
        if (OnUebungClicked != null)
            OnUebungClicked(_data);
    }

    public void SetData(UebungPrefabClass data)
    {
        _data = data;
        Beschreibungstext.text = _data.beschreibung;
        Ausgewaehlt.group = _data.toggleGroup;
        Ausgewaehlt.isOn = _data.ausgewaehlt;
            
        // beantwortet -1 shows the not-answered icon in NotAnsweredColor, 1 shows the correct icon
        // and 0 the wrong icon, both in white. Any other value leaves the image as it was.
        if (data.beantwortet == -1)
        {
            Beantwortet.color = NotAnsweredColor;
            Beantwortet.sprite = NotAnswered;
        }

        if (_data.beantwortet == 1)
        {
            Beantwortet.color = ProgramColors.White;
            Beantwortet.sprite = CorrectAnswered;
        }

        if (_data.beantwortet == 0)
        {
            Beantwortet.color = ProgramColors.White;
            Beantwortet.sprite = WrongAnswered;
        }

    }
}
