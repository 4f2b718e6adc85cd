using UnityEngine;

/// <summary>
/// Marks the object that photo mode moves to its camera.
/// </summary>
public class PlayerMover : MonoBehaviour
{
}
