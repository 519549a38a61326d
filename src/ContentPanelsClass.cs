using UnityEngine;

// Klasse welches aus einem Panel und einer Angabe ShowOnDestroy besteht.
public class ContentPanelsClass
{
	/// <summary>
	/// A panel together with a flag for whether it should be shown when something is destroyed.
	/// </summary>
	public GameObject ContentPanel
    {
        get;
        set;
    }
	
	public bool ShowOnDestroy
    {
        get;
        set;
    }
}
