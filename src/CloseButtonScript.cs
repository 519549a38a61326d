using UnityEngine;

/// <summary>
/// Empty MonoBehaviour; attaching it adds no behaviour to its GameObject.
/// </summary>
public class CloseButtonScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
