/*
 * Plain data with nr, beschreibung, a UI ToggleGroup, the ausgewaehlt flag and the beantwortet
 * number.
 */
using UnityEngine.UI;

public class UebungPrefabClass
{
    public string nr { get; set; }
    public string beschreibung { get; set; }
    public ToggleGroup toggleGroup { get; set; }
    public bool ausgewaehlt { get; set; }
    public int beantwortet { get; set; }
}
