/*
 * Caps the frame rate at 120 frames per second when this component's object wakes.
 */
using UnityEngine;

public class FPStarget : MonoBehaviour
{
    void Awake() => Application.targetFrameRate = 120;
}
