/*
 * A component whose Start and Update methods are both empty, so it adds no behaviour.
 */
using UnityEngine;

public class ArmatureFall : MonoBehaviour
{

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
