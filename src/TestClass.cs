/*
 * Serializable data holder with a string, object reference, position, int array and color.
 */
using UnityEngine;

[System.Serializable]
public class TestClass
{
    public string myString;
    public GameObject go;
    public string go_id;
    public Vector3 somePosition;
    public int[] myArray = { 2, 43, 12 };
    public Color color;
}
