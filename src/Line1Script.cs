/*
 * A single-line list row whose text is set by the caller through SetContent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Line1Script : MonoBehaviour
{
    public Text Line1;

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void SetContent(string line1)
    {
        Line1.text = line1;
    }
}
