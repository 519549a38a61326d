/*
 * Exposes a position, a focus flag and a camera; enabling does nothing.
 */
using UnityEngine;

public class OpenWebbrowserScript : MonoBehaviour
{
    public Vector2 Position;

    public bool HasFocus = true;
    public Camera cam;
    private Vector3 oldPosition;

    void OnEnable()
    {
    }
}
