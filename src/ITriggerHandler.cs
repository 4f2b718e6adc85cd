using UnityEngine;

/// <summary>
/// What a hammer hits: it is called when a released hammer enters its collider.
/// </summary>
public interface ITriggerHandler
{
    void OnTriggerActivated(Collider other);
}
