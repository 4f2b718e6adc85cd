using UnityEngine;

/// <summary>
/// The base of the player's components.
/// </summary>
public class PlayerRoot : MonoBehaviour
{
}
