/*
 * Two buttons store the chosen exam mode in TempLBAMode (1 for LBA, 0 for BNetzA) and then open
 * the instructions window, which reads that value when enabled.
 */
using UnityEngine;

public class pruefungmodusscript : MonoBehaviour
{
    public GameObject PruefungAnleitungsWindow;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public void LbaButtonPressed()
    {
        PlayerPrefs.SetInt(PrefNames.TempLBAMode, 1);
        GlobalFunctions.TweenWindow(null, PruefungAnleitungsWindow);
    }

    public void BNetzAButtonPressed()
    {
        PlayerPrefs.SetInt(PrefNames.TempLBAMode, 0);
        GlobalFunctions.TweenWindow(null, PruefungAnleitungsWindow);
    }
}
