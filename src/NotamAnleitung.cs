/*
 * A start screen that holds either a practice notam or an exam and, when started, stops its audio
 * and opens NotamWindow in the matching mode.
 */
using UnityEngine;

public class NotamAnleitung : MonoBehaviour
{
	private NotamClass _data;
	private PruefungClass _pruefung;
	public GameObject NotamWindow;
	public AudioSource audioSource;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Each setter clears the other field, so StartButtonPressed starts at most one mode.
	/// </summary>
	public NotamClass data
	{
		set
		{
			_data = value;
			_pruefung = null;
		}
	} 
	
		public PruefungClass pruefungData
	{
		set
		{
			_pruefung = value;
			_data = null;
		}
	} 

	public void StartButtonPressed()
	{
		audioSource.Stop();
		if (_data != null && NotamWindow != null)
		{
			NotamWindow.GetComponent<NotamScript>().StartTest(_data);
			GlobalFunctions.TweenWindow(null,NotamWindow);
		}

		if (_pruefung != null && NotamWindow != null)
		{
			NotamWindow.GetComponent<NotamScript>().StartPruefung(_pruefung);
			GlobalFunctions.TweenWindow(null,NotamWindow);
		}
	}
}
