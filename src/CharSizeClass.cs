using UnityEngine;

// Klasse mit der Grösse eines Buchstabens.
public class CharSizeClass
{
    /// <summary>
    /// One character and its measured width and height.
    /// </summary>
    public char c;
    public Vector2 size;
}
