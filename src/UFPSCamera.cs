using UnityEngine;

/// <summary>
/// Marks the player's camera.
/// </summary>
public class UFPSCamera : MonoBehaviour
{
}
